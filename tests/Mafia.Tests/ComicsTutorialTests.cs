/*
 * Plays the first-start flow and the City tutorial through the Game harness and its screen dump.
 * It covers the language dialog, the intro comics with the family choice, the tutorial's steps,
 * and the comics that follow removed locks or a first scene visit. When a test must begin past a
 * step, the shown-comics or tutorial-done flags are written into the data and the game is
 * restarted. Tests also restart at their end to check that the outcome survives a new start.
 */
using Mafia.App;
using Mafia.App.Comics;
using Mafia.App.Common;
using Mafia.App.Plot.Locks;
using Mafia.App.Plot.Tutorial;
using Mafia.Library;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Mafia.Tests
{
    /// J49–J51: the comics, the language choice and the City's tutorial.
    [Collection("engine")]
    public class ComicsTutorialTests
    {
        private const string Language = "Canvas/dialog_language_settings(Clone)/";
        private const string Hand = "TutorialView(Clone)/Hand";

        /// <summary>
        /// A comic's object is found by its type name plus (Clone). The second of waiting lets the
        /// next dialog or comic appear before the caller looks for it.
        /// </summary>
        private static void Skip(Game game, ComicsType type)
        {
            game.Click("Canvas/Comics_" + type + "(Clone)/skipButton");
            game.Wait(1);
        }

        /// Lets game time pass until the screen shows this text (at most a minute).
        private static void WaitFor(Game game, string text)
        {
            // Polls one game second at a time for up to 60 turns, then asserts, so a text that
            // never appears fails here.
            for (int i = 0; i < 60 && !game.Screen.Contains(text); i++) game.Wait(1);
            Assert.Contains(text, game.Screen);
        }

        [Fact]
        public void TheFirstStartAsksTheLanguageThenPlaysTheIntroUntilThePlayerJoins()
        {
            using var game = new Game().Started();
            Assert.Contains("txtTitle  \"Language\"", game.Screen);
            // Next locale switches the dialog's title at once, so the dump shows the Russian title
            // before the choice is confirmed.
            game.Click(Language + "nextLocaleButton");
            Assert.Contains("txtTitle  \"Язык\"", game.Screen);
            game.Click(Language + "positiveButton");
            // Refusing the family ends happily, and the story starts again.
            foreach (var type in new[] { ComicsType.PRE_START_1, ComicsType.PRE_START_2, ComicsType.START }) Skip(game, type);
            // Refusing plays HAPPY_END, and the neutral button starts the story again with
            // PRE_START_1 still unmarked, as the next assert expects.
            game.Click("Canvas/CommonDialog(Clone)/negativeButton");
            Skip(game, ComicsType.HAPPY_END);
            game.Click("Canvas/CommonDialog(Clone)/neutralButton");
            Assert.False(ComicsUtils.IsComicsShown(ComicsType.PRE_START_1));
            foreach (var type in new[] { ComicsType.PRE_START_1, ComicsType.PRE_START_2, ComicsType.START }) Skip(game, type);
            // Accepting leads to MEET_BOSS, and only after it does PRE_START_1 count as shown. The
            // later restart relies on that flag to skip the intro.
            game.Click("Canvas/CommonDialog(Clone)/positiveButton");
            Skip(game, ComicsType.MEET_BOSS);
            Assert.True(ComicsUtils.IsComicsShown(ComicsType.PRE_START_1));
            // In the chosen language.
            Assert.Contains("Добро пожаловать, босс!", game.Screen);

            // Restart keeps the data folder, so the chosen language and the seen intro are read
            // back: no comic and no language dialog.
            using var again = game.Restart();
            Assert.DoesNotContain("Comics_", again.Screen);
            Assert.DoesNotContain("dialog_language_settings", again.Screen);
            Assert.Contains("Добро пожаловать, босс!", again.Screen);
        }

        [Fact]
        public void TheTutorialAdvancesAsThePlayerDoesEachStepAndEndsForGood()
        {
            using var first = new Game().Started();
            // Marking these two as shown skips the intro, so the restart opens straight on the
            // tutorial.
            ComicsUtils.SetComicsShown(ComicsType.PRE_START_1, true);
            ComicsUtils.SetComicsShown(ComicsType.MEET_BOSS, true);
            using var game = first.Restart();
            WaitFor(game, "Buy the first floor.");
            // Only the tutorial's hand takes a tap meanwhile.
            Assert.False(Player.Click(Player.Find("Collecting/Collector(Clone)")));
            // The first floor is bought with a drag from the button to its price text rather than
            // a tap, then confirmed in the buy dialog.
            Assert.True(Player.Drag(Player.Find("BuyWorkplace/button"), Player.Find("BuyWorkplace/moneyPriceText")));
            game.Wait(1);
            game.Click("Canvas/DialogsParent/dialog_buy_workplace(Clone)/buyButton");
            // Each of these steps moves on by tapping the tutorial's hand once its hint text is on
            // screen.
            foreach (var next in new[] { "Tap the robber", "Tap the collector", "Tap the courier", "Hire a manager" })
            {
                WaitFor(game, next);
                game.Click(Hand);
            }
            game.Click("Canvas/DialogsParent/dialog_hire_manager(Clone)/hireButton");
            game.Click("Canvas/DialogsParent/dialog_managers_list(Clone)/closeButton");
            // With a manager, the next delivery that leaves enough money for an upgrade moves on.
            for (int i = 0; i < 20 && !game.Screen.Contains("Upgrade your workers"); i++)
            {
                game.Wait(3);
                Player.Click(Player.Find("Collecting/Collector(Clone)"));
                game.Wait(3);
                Player.Click(Player.Find("Delivering/DeliveryMan(Clone)"));
            }
            WaitFor(game, "Upgrade your workers");
            game.Click(Hand);
            Assert.Contains("dialog_buy_upgrades", game.Screen);
            // Completion is stored, so the restart below shows no tutorial view.
            Assert.True(TutorialUtils.IsTutorialCompleted());

            using var again = game.Restart();
            Assert.DoesNotContain("TutorialView", again.Screen);
        }

        [Fact]
        public void RemovedLocksAndNewPlacesShowTheirComicsOnce()
        {
            using var first = new Game().Started();
            ComicsUtils.SetComicsShown(ComicsType.PRE_START_1, true);
            // The intro is seen and the tutorial is done, so after the restart only the lock
            // comics can appear.
            TutorialUtils.SetTutorialCompleted(true);
            using var game = first.Restart();
            foreach (var type in new[] { LockType.MAP, LockType.SPEED_UP, LockType.WANTED_PERSONS })
                LockUtils.SetUnlocked(type, true);
            // A lock's comic follows the LOCK_REMOVED message carrying its type. The lock flags
            // are set above before any message is sent.
            Messenger.Broadcast(MessageKeys.LOCK_REMOVED, new Bundle().Set(MessageKeys.LOCK_TYPE_VALUE, LockType.MAP));
            Skip(game, ComicsType.MEET_GOVERNOR_MAP_ACCESS);
            Assert.True(Player.Find("Canvas/Interface/MapButton").GetComponent<YoYoEffect>().enabled);
            Messenger.Broadcast(MessageKeys.LOCK_REMOVED, new Bundle().Set(MessageKeys.LOCK_TYPE_VALUE, LockType.SPEED_UP));
            Skip(game, ComicsType.SCIENTIST_SPEED_UP_ACCESS);
            // The speed-up comic is followed by a prize dialog, and after collecting it the player
            // has 8 available bonuses.
            game.Click("Canvas/DialogsParent/dialog_get_prize(Clone)/collectButton");
            game.Wait(3);
            Assert.Equal(8, MafiaContext.DataHelper.GetAvailableBonuses().Count);

            // WANTED_PERSONS is already unlocked, so the map scene plays its comic and then moves
            // on to WantedScene by itself within the three seconds.
            SceneManager.LoadScene("MapScene");
            game.Wait(1);
            Skip(game, ComicsType.WANTED_PERSONS_ACCESS);
            game.Wait(3);
            Assert.Equal("WantedScene", SceneManager.GetActiveScene().name);
            // A first visit to the bank plays BANK_ROBBERY and stays in BankScene with no further
            // comic.
            SceneManager.LoadScene("BankScene");
            game.Wait(1);
            Skip(game, ComicsType.BANK_ROBBERY);
            game.Wait(1);
            Assert.Equal("BankScene", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("Comics_", game.Screen);
        }
    }
}
