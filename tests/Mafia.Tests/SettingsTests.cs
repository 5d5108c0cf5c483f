/*
 * Drives the settings dialog through the Game harness and checks each effect where it lands: the
 * audio mixer, player prefs, the notification schedule, the frame rate, the cloud store file, or a
 * log of engine and plugin calls. Open builds the City, marks the first-start comics and tutorial
 * as done, restarts, and opens the settings. Its caller disposes both instances it yields.
 * Controls are reached by scene path under the cloned dialog. The "engine" collection makes xUnit
 * run these tests one at a time, since they share one engine state.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Mafia.App;
using Mafia.App.Comics;
using Mafia.App.Gameplay.Model;
using Mafia.App.Plot.Tutorial;
using Mafia.Library;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace Mafia.Tests
{
    /// J52–J57, J59–J61: the settings dialog, cloud save and load, sign-in, links, game services' views.
    [Collection("engine")]
    public class SettingsTests
    {
        /// <summary>
        /// Prefix for every control lookup in this class. A renamed dialog or child breaks every
        /// path built from it.
        /// </summary>
        private const string S = "Canvas/DialogsParent/dialog_settings(Clone)/";

        /// The City past its first-start comics and tutorial, with the settings open.
        private static Game Open(out Game first)
        {
            // The comics and tutorial flags are written after the first start, so they only take
            // effect in the restarted instance. The first instance goes out through the out
            // parameter so the caller can dispose it too.
            first = new Game().Started();
            ComicsUtils.SetComicsShown(ComicsType.PRE_START_1, true);
            TutorialUtils.SetTutorialCompleted(true);
            var game = first.Restart();
            game.Click("Canvas/Interface/settingsButton");
            return game;
        }

        /// <summary>
        /// The mixer sits in a non-public field of AudioMixerController, so it is read by
        /// reflection. GetFloat returns false for a parameter the mixer does not expose, and the
        /// assertion turns that into a failure instead of a silent zero.
        /// </summary>
        private static float Mixer(string parameter)
        {
            var mixer = (AudioMixer)typeof(AudioMixerController).GetField("_masterAudioMixer", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Object.FindObjectOfType<AudioMixerController>());
            Assert.True(mixer.GetFloat(parameter, out var value));
            return value;
        }

        /// <summary>
        /// Works only while the settings dialog is open; otherwise the path finds nothing.
        /// </summary>
        private static T Control<T>(string name) where T : Component => Player.Find(S + name).GetComponent<T>();

        [Fact]
        public void EachControlChangesWhatItNamesAndKeepsItAfterARestart()
        {
            using var game = Open(out var first);
            using var _ = first;
            // Turning music off should pin the music parameter at -80.
            game.Click(S + "musicToggle");
            Assert.Equal(-80f, Mixer("musicLvl"));
            // Setting Slider.value in code fires its change handler as a drag would, so the level
            // reaches both the mixer parameter and the sfx_volume pref.
            Control<Slider>("SFxVolume").value = -20;
            // (The SFX group itself fades out while a dialog is open.)
            Assert.Equal(-20f, Mixer("sfxconstLvl"));
            Assert.Equal(-20f, PlayerPrefs.GetFloat("sfx_volume"));
            // Below -38 dB counts as off.
            Control<Slider>("SFxVolume").value = -50;
            // The value -50 is past the threshold, so the mixer is pinned at -80 and the sfx
            // toggle turns itself off without being clicked.
            Assert.Equal(-80f, Mixer("sfxconstLvl"));
            Assert.False(Control<Toggle>("sfxToggle").isOn);
            // A daily notification is scheduled first so that switching notifications off has
            // something to cancel; an empty schedule would otherwise prove nothing.
            NotificationController.SetDailyNotification();
            game.Click(S + "notificationToggle");
            Assert.Empty(AndroidNotificationCenter.Scheduled);
            game.Click(S + "performanceToggle");
            // The performance toggle caps the frame rate at 30.
            Assert.Equal(30, Application.targetFrameRate);

            // After the restart no dialog is open, so sfxLvl itself carries the stored off state
            // at -80.
            using var again = game.Restart();
            Assert.Equal(-80f, Mixer("musicLvl"));
            Assert.Equal(-80f, Mixer("sfxLvl"));
            Assert.Equal(30, Application.targetFrameRate);
            // Reopening the dialog checks that the toggles are rebuilt from the stored settings,
            // not only the mixer.
            again.Click("Canvas/Interface/settingsButton");
            Assert.False(Control<Toggle>("musicToggle").isOn);
            Assert.False(Control<Toggle>("sfxToggle").isOn);
            Assert.False(Control<Toggle>("notificationToggle").isOn);
            Assert.True(Control<Toggle>("performanceToggle").isOn);
        }

        [Fact]
        public void ALoadBringsBackWhatWasSavedAndNothingSavedIsAnError()
        {
            using var game = Open(out var first);
            using var _ = first;
            // With no save in the cloud yet, a load reports an error. game.Screen is the text dump
            // of the scene that the checks search, with label texts in quotes.
            game.Click(S + "loadButton");
            Assert.Contains("\"Could not load the game\"", game.Screen);
            game.Click(S + "saveButton");
            Assert.Contains("\"Game saved\"", game.Screen);
            // A fresh City starts with 5 money, so spending 3 leaves 2. The later load must bring
            // back the saved 5.
            PlayerState.AppendMoneyCount(-3);
            Assert.Equal(2, PlayerState.GetMoneyCount());
            game.Click(S + "loadButton");
            // Four seconds of game time let the load and the HUD counter settle before the checks.
            game.Wait(4);
            Assert.Equal(5, PlayerState.GetMoneyCount());
            Assert.Contains("moneyText  \"5\"", game.Screen);
        }

        [Fact]
        public void ACloudChangedFromOutsideAsksWhichSideToKeep()
        {
            using var game = Open(out var first);
            using var _ = first;
            // The first save holds money 5 and diamonds 3.
            PlayerState.AppendDiamondsCount(3);
            game.Click(S + "saveButton");
            // The cloud store is a JSON file in the harness data folder, so the test can snapshot
            // it and later write it back as another device would.
            var cloud = Path.Combine(game.Data, "cloud_key_value_store.json");
            var older = File.ReadAllText(cloud);
            // The second save raises the values to money 105 and diamonds 10, which makes the
            // snapshot older.
            PlayerState.AppendMoneyCount(100);
            PlayerState.AppendDiamondsCount(7);
            game.Click(S + "saveButton");
            const string resolve = "Canvas/DialogsParent/dialog_resolve_saves(Clone)/";
            // Another device puts the older save in the cloud; this device's next save meets it at the sync.
            File.WriteAllText(cloud, older);
            // This save meets a cloud that differs from this device's last save. It opens the
            // resolve dialog and writes nothing, which the unchanged file checked below shows.
            game.Click(S + "saveButton");
            Assert.Contains(resolve + "serverMoneyText  \"5\"", game.Screen);
            Assert.Contains(resolve + "serverDiamondsText  \"3\"", game.Screen);
            Assert.Contains(resolve + "localMoneyText  \"105\"", game.Screen);
            Assert.Equal(older, File.ReadAllText(cloud));
            // "Local" sends this device's save up: a load then brings back its money.
            game.Click(resolve + "localButton");
            game.Click(resolve + "closeButton");
            // Dropping money to 55 makes the load's effect visible: only the uploaded save holds
            // 105.
            PlayerState.AppendMoneyCount(-50);
            game.Click(S + "loadButton");
            game.Wait(4);
            Assert.Equal(105, PlayerState.GetMoneyCount());

            // "Server" loads the other device's save.
            File.WriteAllText(cloud, older);
            game.Click("Canvas/Interface/settingsButton");
            game.Click(S + "saveButton");
            // Choosing the server side loads the snapshot, so money and diamonds return to 5 and
            // 3.
            game.Click(resolve + "serverButton");
            game.Wait(4);
            Assert.Equal(5, PlayerState.GetMoneyCount());
            Assert.Equal(3, PlayerState.GetDiamondsCount());
        }

        [Fact]
        public void SignInLinksAndTheGameServicesViews()
        {
            // Collects the lines the harness logs for engine and plugin calls, so opened URLs and
            // service calls can be checked. The handler is detached in finally so later tests get
            // no stray entries.
            var log = new List<string>();
            System.Action<string> listen = log.Add;
            Player.Logged += listen;
            try
            {
                // Signing out first makes the first services click do the sign-in.
                NPBinding.GameServices.LocalUser.SignOut(null);
                using var game = Open(out var first);
                using var _ = first;
                game.Click(S + "servicesButton");
                Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
                // A second click while signed in only shows a message.
                game.Click(S + "servicesButton");
                Assert.Contains("Already connected to game services.", game.Screen);
                var opened = new List<string>();
                // Each social link broadcasts its own page-opened message. The listeners record
                // the keys in the order of the clicks.
                foreach (var key in new[] { "vk", "inst", "youtube", "fb" })
                    Messenger.AddListener("MessageKeys_" + key + "_page_opened", () => opened.Add(key));
                // Of the five buttons, only the four social ones broadcast a key, but all five
                // open a URL. The checks below rely on this split of five URLs against four keys.
                foreach (var button in new[] { "feedbackButton", "vkButton", "instaButton", "youtubeButton", "facebookButton" })
                    game.Click(S + button);
                Assert.Equal(new[] { "vk", "inst", "youtube", "fb" }, opened);
                Assert.Equal(5, log.FindAll(l => l.StartsWith("[Application] OpenURL https://")).Count);
                Assert.Contains(log, l => l.StartsWith("[Firebase] LogEvent fb_mobile_rate"));
                // The achievements and leaderboard buttons only log the game services calls, and
                // the leaderboard call carries the id text checked below.
                game.Click("Canvas/Interface/achievementsButton");
                game.Click("Canvas/Interface/leaderboardsButton");
                Assert.Contains(log, l => l.StartsWith("[GameServices] ShowAchievementsUI"));
                Assert.Contains(log, l => l.StartsWith("[GameServices] ShowLeaderboardUI: YOUR_LEADERBOARD_ID"));
            }
            finally { Player.Logged -= listen; }
        }
    }
}
