/*
 * Plays the map through the UI: the Village refused, bought, entered and left; a purchase whose
 * money is gone by the time it is confirmed; and a feature lock opened by an upgrade. Ready marks
 * every comic shown and the tutorial completed in storage, opens the given locks and restarts,
 * since the restart is what loads those values, so each test begins as a returning player would.
 * Scene changes get a few seconds of Wait before the active scene is checked.
 */
using System;
using System.Linq;
using Mafia.App.Comics;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Plot.Locks;
using Mafia.App.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Task = Mafia.App.Tasks.Task;

namespace Mafia.Tests
{
    /// J40–J43: the map, entering a location, buying one, and the feature locks.
    [Collection("engine")]
    public class MapTests
    {
        /// <summary>
        /// Path prefix of the shared dialog used for locks and location purchases; its neutral
        /// button closes it.
        /// </summary>
        private const string Dialog = "Canvas/DialogsParent/CommonDialog(Clone)/";

        /// A game past its first start: comics and tutorial marked seen, these locks open, then started again.
        public static Game Ready(Game game, params LockType[] unlocked)
        {
            game.Started();
            foreach (ComicsType type in Enum.GetValues(typeof(ComicsType))) ComicsUtils.SetComicsShown(type, true);
            MafiaContext.DataHelper.SetLong("TutorialUtils_is_tutorial_completed", 1);
            foreach (var type in unlocked) LockUtils.SetUnlocked(type, true);
            return game.Restart();
        }

        [Fact]
        public void TheVillageIsRefusedWithoutMoneyThenBoughtEnteredAndLeft()
        {
            using var first = new Game();
            using var game = Ready(first, LockType.MAP);
            var errors = Game.Exceptions();
            var log = new System.Collections.Generic.List<string>();
            Player.Logged += log.Add;
            // Finds the one stored task whose container entry has the given type; Single throws if
            // there is none or more than one.
            Task Stored(TaskType type) => MafiaContext.DataHelper.Get<Task>().Single(t => TasksContainer.Get(t).Type == type);
            // Eight people in the City: the Village's first two workplaces complete the people task's 10.
            for (int number = 1; number <= 6; number++)
                MafiaContext.DataHelper.Set(new Robbery { LocationType = LocationType.City, Number = number, Level = 1, Purchased = true });
            game.Click("Canvas/Interface/MapButton");
            game.Wait(3);
            Assert.Equal("MapScene", SceneManager.GetActiveScene().name);
            // The map's ambience is a looping, playing clip on some AudioSource in the scene.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip?.name == "map_ambiance" && s.loop && s.isPlaying);
            // Unsubscribed before the assert, so only lines logged up to the map's opening are
            // checked.
            Player.Logged -= log.Add;
            Assert.Contains("[GameServices] ReportProgress: YOUR_ACHIEVEMENT_MAP_ID = 100%", log);
            game.Click("Wanted/lock"); // the hunt's padlock is still on and names its price
            Assert.Contains(Dialog + "txtTitle  \"Locked\"", game.Screen);
            game.Click(Dialog + "neutralButton");

            game.Click("Village");
            // The start holds 5 money, below the 5K price.
            Assert.Contains("This location costs 5K. Not enough money.", game.Screen);
            Assert.False(LocationUtils.GetLocation(LocationType.Village).Purchased);
            game.Click(Dialog + "neutralButton");

            // 5 + 6000 = 6005; buying for 5000 leaves 1005.
            PlayerState.AppendMoneyCount(6000);
            game.Click("Village");
            Assert.Contains("Buy this location for 5K?", game.Screen);
            game.Click(Dialog + "positiveButton");
            game.Wait(3);
            Assert.True(LocationUtils.GetLocation(LocationType.Village).Purchased);
            Assert.Equal(1005, PlayerState.GetMoneyCount());
            Assert.Equal(Host.Scenes.Village, SceneManager.GetActiveScene().name);
            // The Village purchase completes the people task, and the eternal tab then shows a
            // getButton.
            Assert.True(Stored(TaskType.PEOPLE_COUNT).Completed);
            game.Click("Canvas/Interface/TasksButton");
            game.Click("Canvas/DialogsParent/dialog_tasks(Clone)/eternalButton");
            Assert.Contains("getButton", game.Screen);
            game.Click("Canvas/DialogsParent/dialog_tasks(Clone)/closeButton");
            game.Wait(1);

            game.Click("Canvas/Interface/MapButton");
            game.Wait(3);
            game.Click("City");
            game.Wait(3);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            // The tasks counted the purchase and go on listening in the City.
            Assert.True(Stored(TaskType.BUY_VILLAGE_LOCATION).Completed);
            // EARN_MONEY grows by exactly the money added after the return, so the tasks still
            // receive money events in the City.
            double earned = Stored(TaskType.EARN_MONEY).Value;
            PlayerState.AppendMoneyCount(100);
            Assert.Equal(earned + 100, Stored(TaskType.EARN_MONEY).Value);
            Assert.Empty(errors);
        }

        /// Money spent while the confirm dialog is open is checked again: no purchase, the no-money dialog.
        [Fact]
        public void APurchaseConfirmedWithoutTheMoneyIsRefused()
        {
            using var first = new Game();
            using var game = Ready(first, LockType.MAP);
            // Enough when the dialog opens; taking it all back before confirming leaves the
            // starting 5.
            PlayerState.AppendMoneyCount(6000);
            game.Click("Canvas/Interface/MapButton");
            game.Wait(3);
            game.Click("Village");
            PlayerState.AppendMoneyCount(-6000);
            // The confirm checks the money again: nothing is bought, the no-money dialog opens and
            // the game stays on the map.
            game.Click(Dialog + "positiveButton");
            game.Wait(3);
            Assert.False(LocationUtils.GetLocation(LocationType.Village).Purchased);
            Assert.Equal(5, PlayerState.GetMoneyCount());
            Assert.Contains("dialog_no_money(Clone)", game.Screen);
            Assert.Equal("MapScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ALockedFeatureOpensAtItsUpgradeAndStaysOpen()
        {
            using var first = new Game();
            // With no locks opened, both the map button and the speed-up button show the Locked
            // dialog, and the map button leaves the scene as it is.
            using var game = Ready(first);
            // A million, so that ten upgrade levels can be paid at once.
            PlayerState.AppendMoneyCount(1e6);
            game.Click("Canvas/Interface/MapButton");
            game.Wait(3);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.Contains(Dialog + "txtTitle  \"Locked\"", game.Screen);
            game.Click(Dialog + "neutralButton");
            game.Click("Canvas/Interface/speedUpButton");
            Assert.Contains(Dialog + "txtTitle  \"Locked\"", game.Screen);
            game.Click(Dialog + "neutralButton");

            // Workplace number 1 of the City reaches level 10: the speed-up opens, the map (number 2) stays locked.
            game.Click("Delivering/upgradeView");
            game.Click("Canvas/DialogsParent/dialog_buy_upgrades(Clone)/toggle10X");
            game.Click("Canvas/DialogsParent/dialog_buy_upgrades(Clone)/positiveButton");
            game.Wait(1);
            Assert.True(LockUtils.IsUnlocked(LockType.SPEED_UP));
            Assert.False(LockUtils.IsUnlocked(LockType.MAP));

            // The opened lock is stored: after the restart the speed-up button goes straight to
            // its video dialog.
            using var again = game.Restart();
            Assert.True(LockUtils.IsUnlocked(LockType.SPEED_UP));
            again.Click("Canvas/Interface/speedUpButton");
            Assert.Contains("dialog_view_video(Clone)", again.Screen);
            Assert.DoesNotContain("\"Locked\"", again.Screen);
        }
    }
}
