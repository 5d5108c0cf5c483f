/*
 * Tests the wanted-persons list and a hunt. MapTests.Ready unlocks the map and wanted locks, and
 * the list dialog offers a pool of five targets. StartHunt selects a row and starts the operation,
 * which charges its price and switches to the wanted scene. Hunt state is read through
 * WantedUtils.GetCurrentPerson and the stored WantedPerson records. Time is moved by rewriting
 * OperationStartTime or CreateTime and storing them back.
 */
using System;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Plot.Locks;
using Mafia.App.Wanted;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Mafia.Tests
{
    /// J44–J48: the wanted list, a hunt, its speed-up, its reward and its notice.
    [Collection("engine")]
    public class WantedTests
    {
        private const string List = "Canvas/DialogsParent/dialog_wanted_persons_list(Clone)/";

        /// <summary>
        /// person is the list row index, starting at 0. The one-second wait lets a scene switch
        /// finish before callers check it.
        /// </summary>
        private static void StartHunt(Game game, int person)
        {
            game.Click(List + "person" + person + "/selectButton");
            game.Click(List + "startOperationButton");
            game.Wait(1);
        }

        [Fact]
        public void AHuntIsStartedSpedUpAndRewardedOnce()
        {
            using var first = new Game();
            // Ready hands back its own instance; first is disposed separately.
            using var game = MapTests.Ready(first, LockType.MAP, LockType.WANTED_PERSONS);
            PlayerState.AppendMoneyCount(10000);
            game.Click("Canvas/Interface/wantedPersonsButton");
            var pool = MafiaContext.DataHelper.Get<WantedPerson>().ToList();
            Assert.Equal(5, pool.Count);
            Assert.All(pool, p => Assert.InRange(p.DiamondsReward, 1, 19));
            Assert.Contains(List + "person1/nameText", game.Screen);

            StartHunt(game, 1);
            var hunt = WantedUtils.GetCurrentPerson();
            // Row 1 starts pool[1], so the rows follow the stored order.
            Assert.Equal(pool[1].Id, hunt.Id);
            // The balance was 10005: the starting 5 plus the 10000 added.
            Assert.Equal(10005 - hunt.Price, PlayerState.GetMoneyCount());
            Assert.Equal("WantedScene", SceneManager.GetActiveScene().name);
            Assert.Contains("WantedPerson/timer", game.Screen);

            game.Click("WantedPerson/speedUpButton");
            game.Wait(1);
            var sped = WantedUtils.GetCurrentPerson();
            Assert.Equal(2, sped.SearchSpeed);
            // Speeding up to 2 moves the start earlier by half the duration.
            Assert.Equal(hunt.OperationStartTime - hunt.Duration / 2, sped.OperationStartTime);

            // The hunt's end passes while the player is on the map: the notice leads back to the hunt.
            sped.OperationStartTime -= sped.Duration;
            MafiaContext.DataHelper.Set(sped);
            game.Click("Canvas/MapButton");
            game.Wait(3);
            Assert.Contains("\"Hunt is over\"", game.Screen);
            game.Click("Canvas/DialogsParent/CommonDialog(Clone)/positiveButton");
            game.Wait(3);
            Assert.Equal("WantedScene", SceneManager.GetActiveScene().name);
            // The stored flag is 1 once the notice has been shown.
            Assert.Equal(1, MafiaContext.DataHelper.GetLong("WantedUtils_notification_shown"));

            game.Click("WantedPerson/takeRewardButton");
            game.Wait(2);
            // Diamonds started at 0, so the total equals the reward. The claim also stores one
            // bonus.
            Assert.Equal(hunt.DiamondsReward, PlayerState.GetDiamondsCount());
            Assert.Single(MafiaContext.DataHelper.Get<Bonus>());
            Assert.Null(WantedUtils.GetCurrentPerson());
            // Claiming removes the target, leaving four, and takes the button away.
            Assert.Equal(4, MafiaContext.DataHelper.Get<WantedPerson>().Count);
            Assert.Null(Player.Find("WantedPerson/takeRewardButton"));

            // Reopening the list fills the pool back to five with a new target, not the one
            // claimed.
            game.Click("Canvas/WantedList");
            Assert.Equal(5, MafiaContext.DataHelper.Get<WantedPerson>().Count);
            Assert.DoesNotContain(MafiaContext.DataHelper.Get<WantedPerson>(), p => p.Id == hunt.Id);
        }

        /// Without the money nothing starts; a running hunt leaves the list only the way back to it;
        /// an idle target older than eight hours is replaced, the running one kept.
        [Fact]
        public void TheListRefusesAStartWithoutMoneyAndOffersOnlyTheRunningHunt()
        {
            using var first = new Game();
            using var game = MapTests.Ready(first, LockType.MAP, LockType.WANTED_PERSONS);
            game.Click("Canvas/Interface/wantedPersonsButton");
            // With only 5 money the start is refused: no hunt, a no-money dialog, and no scene
            // change.
            StartHunt(game, 0);
            Assert.Null(WantedUtils.GetCurrentPerson());
            Assert.Equal(5, PlayerState.GetMoneyCount());
            Assert.Contains("dialog_no_money(Clone)", game.Screen);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);

            PlayerState.AppendMoneyCount(10000);
            game.Click("Canvas/DialogsParent/dialog_no_money(Clone)/closeButton");
            // The button is clicked without selecting a row again; the earlier selection of row 0
            // still holds.
            game.Click(List + "startOperationButton");
            game.Wait(1);
            var hunt = WantedUtils.GetCurrentPerson();
            Assert.NotNull(hunt);

            var old = MafiaContext.DataHelper.Get<WantedPerson>().First(p => p.Id != hunt.Id);
            // Nine hours is past the eight-hour age. The running hunt gets the same age to show it
            // is kept in spite of it.
            old.CreateTime = DateTime.UtcNow.AddHours(-9).Ticks;
            MafiaContext.DataHelper.Set(old);
            hunt.CreateTime = old.CreateTime;
            MafiaContext.DataHelper.Set(hunt);
            // Going to the map and back to the City rebuilds the list from storage.
            game.Click("Canvas/MapButton");
            game.Wait(3);
            game.Click("City");
            game.Wait(3);
            game.Click("Canvas/Interface/wantedPersonsButton");
            var pool = MafiaContext.DataHelper.Get<WantedPerson>();
            Assert.Equal(5, pool.Count);
            Assert.DoesNotContain(pool, p => p.Id == old.Id);
            Assert.Contains(pool, p => p.Id == hunt.Id);
            // While a hunt runs, the list shows no person rows and no start button, only the way
            // back.
            Assert.DoesNotContain(List + "person0", game.Screen);
            Assert.DoesNotContain(List + "startOperationButton", game.Screen);
            game.Click(List + "operationActiveButton");
            game.Wait(1);
            Assert.Equal("WantedScene", SceneManager.GetActiveScene().name);
            Assert.Equal(hunt.OperationStartTime, WantedUtils.GetCurrentPerson().OperationStartTime);
        }
    }
}
