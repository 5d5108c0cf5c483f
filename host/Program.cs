// The start: does the Unity player's part. It registers the game's scenes (Scenes.cs), loads scene 0
// and runs frames, taking commands from standard input or a file:
//   wait <seconds>   let game time pass        click <path>   click a button or a 2D object
//   drag <path> <to> swipe an object onto another's position
//   pause / resume   app to background / back  screen         print the active objects with texts
//   quit
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            TextReader input = Console.In;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--script" && i + 1 < args.Length) input = File.OpenText(args[++i]);
            }
            Start(data);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!Run(line)) break;
            }
            return 0;
        }

        /// Registers the scenes, loads scene 0 and runs its first frame.
        public static void Start(string dataPath)
        {
            Player.Reset();
            Player.DataPath = dataPath;
            Scenes.Register();
            SceneManager.LoadScene(0);
            Player.Frame();
        }

        /// Runs one command; false on quit.
        public static bool Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    Player.Advance(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "click":
                    var target = Player.Find(arg);
                    Console.WriteLine(target != null && Player.Click(target) ? "clicked " + arg : "no active object to click at " + arg);
                    Player.Frame();
                    break;
                case "drag":
                    var ends = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    Console.WriteLine(ends.Length == 2 && Player.Drag(Player.Find(ends[0]), Player.Find(ends[1].Trim())) ? "dragged " + arg : "no active objects to drag at " + arg);
                    Player.Frame();
                    break;
                case "pause":
                    Player.Pause(true);
                    break;
                case "resume":
                    Player.Pause(false);
                    Player.Frame();
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("commands: wait <seconds> | click <path> | drag <path> <to-path> | pause | resume | screen | quit");
                    break;
            }
            return true;
        }

        /// The active objects that show a text or take a click, by path.
        public static string Screen()
        {
            var text = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
            foreach (var root in Player.Roots) Describe(root.transform, text);
            return text.ToString();
        }

        private static void Describe(Transform t, StringBuilder text)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var shown = t.GetComponents<Component>().Select(ShownText).Where(s => s != null).ToList();
            bool clickable = t.GetComponents<Component>().Any(c => c is IPointerClickHandler || c is IPointerDownHandler);
            if (shown.Count > 0 || clickable)
                text.Append(Player.PathOf(t.gameObject)).Append(clickable ? "  [click]" : "")
                    .Append(string.Concat(shown.Select(s => "  \"" + s + "\""))).Append('\n');
            foreach (Transform child in t) Describe(child, text);
        }

        private static string ShownText(Component c)
        {
            if (c is UnityEngine.UI.Text uiText) return Empty(uiText.text);
            if (c is TMPro.TMP_Text tmpText) return Empty(tmpText.text);
            return null;
        }

        private static string Empty(string s) => string.IsNullOrEmpty(s) ? null : s.Replace("\n", " ");
    }
}
