/*
 * Checks what the game reports to game services, analytics, notifications and the rate prompt,
 * through the lines the Player logs. xUnit builds a new instance for each test, so each one
 * subscribes its own _log in the constructor and unsubscribes in Dispose. Start returns the
 * restarted game past the first comic and the tutorial, and hands out the first game too so that
 * the caller disposes both. BuyFloor buys the next workplace with money, by a drag onto its price
 * and then the buy dialog.
 */
using System;
using System.Collections.Generic;
using Mafia.App;
using Mafia.App.Comics;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Plot.Tutorial;
using Mafia.App.Ui.Prizes;
using Mafia.App.Wanted;
using Unity.Notifications.Android;
using UnityEngine;
using Xunit;

namespace Mafia.Tests
{
    /// J05, J11, J12 and the analytics: what the game reports to the services' stand-ins.
    [Collection("engine")]
    public class ServicesReportTests : IDisposable
    {
        private readonly List<string> _log = new List<string>();
        public ServicesReportTests() { Player.Logged += _log.Add; }
        public void Dispose() { Player.Logged -= _log.Add; }

        /// The City past its first-start comics and tutorial.
        private static Game Start(out Game first)
        {
            first = new Game().Started();
            ComicsUtils.SetComicsShown(ComicsType.PRE_START_1, true);
            TutorialUtils.SetTutorialCompleted(true);
            return first.Restart();
        }

        private static void BuyFloor(Game game)
        {
            // Drag returns whether the gesture could be made, and the test fails at once if not.
            Assert.True(Player.Drag(Player.Find("BuyWorkplace/button"), Player.Find("BuyWorkplace/moneyPriceText")));
            game.Click("Canvas/DialogsParent/dialog_buy_workplace(Clone)/buyButton");
        }

        [Fact]
        public void AchievementsScoresAndAnalyticsFollowTheStoredState()
        {
            // Signing out before the start makes the start's coin report fail with the
            // not-signed-in error.
            NPBinding.GameServices.LocalUser.SignOut(null);
            using var game = Start(out var first);
            using var _ = first;
            // Not signed in: nothing is recorded.
            Assert.Contains("[ServiceHelper] SendCoins : success='False'; error='The local user is not signed in.'", _log);
            NPBinding.GameServices.LocalUser.Authenticate(null);
            // With a counter of 5 and at least 1001 diamonds stored, the next start reports both
            // achievements as complete.
            MafiaContext.DataHelper.SetLong("AchievementsUtils_bonus_use_counter", 5);
            PlayerState.AppendDiamondsCount(1001);
            _log.Clear();
            using var again = game.Restart();
            Assert.Contains("[GameServices] ReportProgress: YOUR_ACHIEVEMENT_BONUSES_ID = 100%", _log);
            Assert.Contains("[GameServices] ReportProgress: YOUR_ACHIEVEMENT_DIAMOND_TYCOON_ID = 100%", _log);
            // Nothing that the stored state doesn't hold: no map opened, chest opened, hunt, or 21 bank floors.
            foreach (var unearned in new[] { "MONEY_TYCOON", "SETTLEMENT", "_MAP_", "CHEST", "VICTIM", "HUNT", "PROFESSIONAL" })
                Assert.DoesNotContain(_log, l => l.Contains(unearned));
            Assert.Equal(5, MafiaContext.DataHelper.GetLong("AchievementsUtils_bonus_use_counter")); // a start uses no bonus

            BuyFloor(again);
            // The first floor's score is 1, and the rest of that line is not compared.
            Assert.Contains(_log, l => l.StartsWith("[GameServices] ReportScore: YOUR_LEADERBOARD_ID = 1 "));
            // Both analytics lines carry the same purchase of floor 1 for 3 money; only the first
            // names the workplace type in full.
            Assert.Contains("[Facebook] LogAppEvent WORKPLACE_PURCHASED_FOR_MONEY value=1 {LOCATION=City, WORKPLACE_TYPE=Mafia.App.Gameplay.Model.Workplaces.Robbery, NUMBER=1, PRICE=3, CURRENCY_TYPE=Money}", _log);
            Assert.Contains("[Firebase] LogEvent WORKPLACE_PURCHASED_FOR_MONEY {LOCATION=City, WORKPLACE_TYPE=Robbery, NUMBER=1, PRICE=3, CURRENCY_TYPE=Money}", _log);
        }

        [Fact]
        public void GoingToTheBackgroundSchedulesTheHuntAndPrizeRemindersWhenOn()
        {
            using var game = Start(out var first);
            using var _ = first;
            WantedUtils.StartSearch(new WantedPerson { Id = 1, Name = "Vito", Duration = TimeSpan.FromHours(2).Ticks });
            // The reminder should fire at the hunt's end, two hours after its start, in local
            // time.
            var end = new DateTime(WantedUtils.GetCurrentPerson().OperationStartTime + TimeSpan.FromHours(2).Ticks).ToLocalTime();
            // One floor: the hunt's reminder only.
            Player.Pause(true);
            Assert.Equal(end, AndroidNotificationCenter.Scheduled[PlayerPrefs.GetInt("wanted_notification_id")].FireTime);
            // No daily prize reminder is scheduled yet.
            Assert.False(PlayerPrefs.HasKey("daily_notification_id"));
            Player.Pause(false);
            PlayerState.AppendMoneyCount(1000);
            BuyFloor(game);
            BuyFloor(game);
            Player.Pause(true);
            // After two more floors, the next pause schedules the daily prize reminder for the
            // next prize time.
            var daily = AndroidNotificationCenter.Scheduled[PlayerPrefs.GetInt("daily_notification_id")];
            Assert.Equal(DailyPrizeUtils.NextPrizeLocalTime(), daily.FireTime);
            Assert.Equal("Daily prize", daily.Title);
            Player.Pause(false);
            // Turned off: the next pause schedules nothing.
            PlayerPrefs.SetInt("notification_value", 0);
            // The daily reminder already scheduled is removed, and the count taken after that must
            // not grow at the next pause.
            NotificationController.RemoveDailyNotification();
            var count = AndroidNotificationCenter.Scheduled.Count;
            Player.Pause(true);
            Assert.Equal(count, AndroidNotificationCenter.Scheduled.Count);
        }

        [Fact]
        public void TheRatePromptShowsAfterTenSecondsThenOnceADayUntilAccepted()
        {
            using var game = Start(out var first);
            using var _ = first;
            const string rate = "Canvas/DialogsParent/dialog_rate_game(Clone)/";
            PlayerState.AppendMoneyCount(10000);
            // Three floors out of 10000 money; the daily prizes dialog may open, and it is closed
            // if so.
            for (int i = 0; i < 3; i++) BuyFloor(game);
            if (Player.Find("Canvas/DialogsParent/dialog_daily_prizes(Clone)") != null) game.Click("Canvas/DialogsParent/dialog_daily_prizes(Clone)/closeButton");
            // At 9 seconds there is no prompt; by 11 there is.
            game.Wait(9);
            Assert.DoesNotContain(rate, game.Screen);
            game.Wait(2);
            game.Click(rate + "negativeButton");
            var dh = MafiaContext.DataHelper;
            // Declining stores today's day of the month, which keeps the prompt away for the rest
            // of that day.
            Assert.Equal(DateTime.UtcNow.Day, dh.GetLong("time_rate_app"));
            // The same day: not again; another day: again.
            MafiaContext.GameController.CheckWhetherNeedToShowRateAppDialog();
            Assert.DoesNotContain(rate, game.Screen);
            // Day % 28 + 1 is never today: day 5 gives 6, day 28 gives 1 and day 31 gives 4.
            dh.SetLong("time_rate_app", DateTime.UtcNow.Day % 28 + 1);
            MafiaContext.GameController.CheckWhetherNeedToShowRateAppDialog();
            // Accepting opens the store page and stores rate_app_shown as 1, after which even
            // another day shows no prompt.
            game.Click(rate + "positiveButton");
            Assert.Contains("[Application] OpenURL https://play.google.com/store/apps/details?id=net.branovia.mafia", _log);
            Assert.Equal(1, dh.GetLong("rate_app_shown"));
            dh.SetLong("time_rate_app", DateTime.UtcNow.Day % 28 + 1);
            MafiaContext.GameController.CheckWhetherNeedToShowRateAppDialog();
            Assert.DoesNotContain(rate, game.Screen);
        }
    }
}
