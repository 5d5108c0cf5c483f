// Stand-in for UnityEngine.SceneManagement: scenes are built from what the host registered
// (Player.RegisterScene) by name and build index; Engine.cs does the loading at the next frame.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    /// One loaded scene (or the DontDestroyOnLoad scene, or the asset state of templates).
    internal sealed class SceneState
    {
        public readonly string Name;
        public readonly int BuildIndex;
        public SceneState(string name, int buildIndex) { Name = name; BuildIndex = buildIndex; }
        public static readonly SceneState DontDestroy = new SceneState("DontDestroyOnLoad", -1);
        public static readonly SceneState Asset = new SceneState(null, -1);
    }

    public struct Scene
    {
        internal SceneState m_state;
        public string name => m_state?.Name;
        public int buildIndex => m_state?.BuildIndex ?? -1;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene { m_state = Engine.s_active };
        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.SceneByName(sceneName), null);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(Engine.SceneByIndex(sceneBuildIndex), null);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestLoad(Engine.SceneByName(sceneName), new AsyncOperation());
        internal static void RaiseSceneLoaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}
