/*
 * Checks the daily-prize calendar, its payouts and the daily surprises through the Game harness.
 * Each test writes the stored values the prize code reads, the last collect time in ticks and the
 * streak, then restarts so the start-up check sees them. It clicks through the calendar and the
 * get-prize dialog and reads the player's diamonds, money, bonus rows and chests. A message
 * listener or the billing test switch is set around the calls and undone in finally, because
 * engine state is shared with the next test.
 */
using System;
using Mafia.App;
using Mafia.App.Chests;
using Mafia.App.Comics;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Ui.Prizes;
using Mafia.Library;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Mafia.Tests
{
    /// J09 daily-prize check, J30 calendar and claim, J29 prize payout, J10 daily surprise.
    [Collection("engine")]
    public class DailyPrizeTests
    {
        /// <summary>
        /// Data keys of the UTC ticks of the last collect and of the current streak.
        /// </summary>
        private const string LastCollect = "PrizeUtils_last_collect_time", DaysInRow = "PrizeUtils_days_in_row";
        private const string Calendar = "Canvas/DialogsParent/dialog_daily_prizes(Clone)";
        private const string Collect = "Canvas/DialogsParent/dialog_get_prize(Clone)/collectButton";

        /// The City with its two floors (the check's condition) and the intro seen, the last collect some days back
        /// with this streak; started again.
        private static Game CityCollectedDaysAgo(Game game, int daysBack, long streak)
        {
            ComicsUtils.SetComicsShown(ComicsType.PRE_START_1, true);
            // Two bought City robberies meet the check's condition.
            for (int n = 1; n <= 2; n++)
                MafiaContext.DataHelper.Set(new Robbery { LocationType = LocationType.City, Number = n, Level = 1, Purchased = true, SkinNumber = n, NameKey = "robbery" });
            // Whole days back in ticks; for example, 1 gives now minus 864,000,000,000 ticks.
            MafiaContext.DataHelper.SetLong(LastCollect, DateTime.UtcNow.Ticks - daysBack * TimeSpan.TicksPerDay);
            MafiaContext.DataHelper.SetLong(DaysInRow, streak);
            return game.Restart();
        }

        [Fact]
        public void ADayAfterTheLastCollectTheCalendarOpensOnTheNextDayAndPaysItOnce()
        {
            using var first = new Game().Started();
            DailyPrizeItem collected = null;
            // Keeps the last collected item so its Day can be checked. It is removed in finally
            // because the messenger outlives the test.
            Action<Bundle> listener = b => collected = b.Get<DailyPrizeItem>("MessageKeys_daily_prize_value");
            Messenger.AddListener("MessageKeys_daily_prize_collected", listener);
            try
            {
                // A streak of 3 collected a day ago makes today day 4, which the asserts below
                // expect to pay 10 diamonds.
                var game = CityCollectedDaysAgo(first, 1, 3);
                Assert.Contains(Calendar + "/listView/diamonds(Clone)#2/countText  \"10\"", game.Screen);
                Assert.DoesNotContain("countText  \"5\"", game.Screen); // day 1 is taken
                game.Click(Calendar + "/collectButton");
                Assert.Contains("prizesView/descriptionText  \"x10\"", game.Screen);
                game.Click(Collect);
                game.Wait(3);
                Assert.Equal(10, PlayerState.GetDiamondsCount());
                Assert.Equal(4, MafiaContext.DataHelper.GetLong(DaysInRow));
                // Collecting rewrites the stored time to now, within a minute of this assert.
                Assert.True(DateTime.UtcNow.Ticks - MafiaContext.DataHelper.GetLong(LastCollect) < TimeSpan.TicksPerMinute);
                Assert.Equal(4, collected.Day);
                Assert.Null(UnityEngine.Object.FindObjectOfType<GetPrizeDialog>());

                // The same day: no calendar at start; opened by hand, its collect button does nothing.
                game = game.Restart();
                Assert.DoesNotContain(Calendar, game.Screen);
                game.Click("Canvas/Interface/dailyPrizesButton");
                var button = Player.Find(Calendar + "/collectButton");
                Assert.False(button.GetComponent<Button>().interactable);
                // Clicked anyway, the disabled button opens no prize dialog and leaves the streak
                // and the diamonds as they were.
                Player.Click(button);
                Player.Frame();
                Assert.Null(UnityEngine.Object.FindObjectOfType<GetPrizeDialog>());
                Assert.Equal(4, MafiaContext.DataHelper.GetLong(DaysInRow));
                Assert.Equal(10, PlayerState.GetDiamondsCount());
            }
            finally
            {
                Messenger.RemoveListener("MessageKeys_daily_prize_collected", listener);
            }
        }

        /// A missed day restarts the streak on day 1; day 7 pays the last prize; day 8 starts the calendar over.
        /// Each day's prize kind lands where it belongs: diamonds, minutes of income, bonus rows, chests.
        [Theory]
        [InlineData(2, 5, 1, 5, 0, 0)]
        [InlineData(1, 1, 2, 0, 1000, 0)]
        [InlineData(1, 5, 6, 0, 0, 2)]
        [InlineData(1, 6, 7, 25, 0, 0)]
        [InlineData(1, 7, 8, 5, 0, 0)]
        public void TheStreakPicksTheDayAndItsPrizeIsCredited(int daysBack, long streak, long streakAfter, long diamonds, double money, int bonuses)
        {
            // Rows are daysBack, the streak before and after, and the diamonds, money and bonus
            // rows credited. Two days back with streak 5 breaks the streak, so day 1 pays 5
            // diamonds. Streak 7 a day back goes on to day 8, which pays as day 1 again.
            using var first = new Game().Started();
            var game = CityCollectedDaysAgo(first, daysBack, streak);
            // Money is compared as a difference, while diamonds and bonus rows are asserted as
            // totals from a fresh data folder.
            double moneyBefore = PlayerState.GetMoneyCount();
            game.Click(Calendar + "/collectButton");
            game.Click(Collect);
            game.Wait(3);
            Assert.Equal(streakAfter, MafiaContext.DataHelper.GetLong(DaysInRow));
            Assert.Equal(diamonds, PlayerState.GetDiamondsCount());
            Assert.Equal(money, PlayerState.GetMoneyCount() - moneyBefore);
            Assert.Equal(bonuses, MafiaContext.DataHelper.Get<Bonus>().Count);
            // Only the day-7 row (streak 6 to 7) expects one gold chest, alongside its 25
            // diamonds.
            Assert.Equal(streakAfter == 7 ? 1 : 0, ChestUtils.GetChestsCount(ChestType.GOLD));
        }

        /// A prize of a chest and a bonus stores the bonus once.
        [Fact]
        public void AChestAndABonusPrizeStoresTheBonusOnce()
        {
            using var game = new Game().Started();
            // The dialog is opened straight from the dialogs container with no calendar, so only
            // its collect button stores this prize.
            UnityEngine.Object.FindObjectOfType<Mafia.App.Dialogs.MafiaDialogsContainer>().ShowGetPrizeDialog("GetDailyPrizeDialog_title", "ok",
                new PrizeItem { GoldChestsCount = 1, BonusNumbers = new[] { 0 }, BonusesCount = 1 }, null);
            game.Click(Collect);
            game.Wait(3);
            Assert.Single(MafiaContext.DataHelper.Get<Bonus>());
            Assert.Equal(1, ChestUtils.GetChestsCount(ChestType.GOLD));
        }

        /// J10: the owner of both surprise purchases (billing paid for the purchase alone) gets 30 and 100 diamonds
        /// once a day.
        [Fact]
        public void TheDailySurprisesPayOnceADay()
        {
            using var game = new Game().Started();
            foreach (var sku in new[] { "daily_surprise", "special_daily_surprise" })
            {
                // The switch is on just for this one purchase call and turned off in finally.
                Billing.TestPurchasesPaid = true;
                try { MafiaContext.PremPurchaseHelper.MakePurchase(sku, null); }
                finally { Billing.TestPurchasesPaid = false; }
                game.Wait(1);
                game.Click(Collect); // the purchase's own prize, then the surprise it unlocks
                game.Wait(3);
                game.Click(Collect);
                game.Wait(3);
            }
            // 130 is 30 plus 100 from the two surprises. By this total, the purchases' own prizes
            // add no diamonds.
            Assert.Equal(130, PlayerState.GetDiamondsCount());

            // A restart on the same day pays no surprise again.
            var again = game.Restart();
            Assert.Null(UnityEngine.Object.FindObjectOfType<GetPrizeDialog>());
            // Moving only the special surprise's time a day back makes the next start show one
            // prize dialog: 100 more, to 230, and no second dialog.
            MafiaContext.DataHelper.SetLong("DailySurpriseUtils_last_special_surprise_time", DateTime.UtcNow.Ticks - TimeSpan.TicksPerDay);
            again = again.Restart();
            again.Click(Collect);
            again.Wait(3);
            Assert.Equal(230, PlayerState.GetDiamondsCount());
            Assert.Null(UnityEngine.Object.FindObjectOfType<GetPrizeDialog>());
        }
    }
}
