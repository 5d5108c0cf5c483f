/*
 * Tests income earned while the game is paused or closed, the background income of another bought
 * location, and the video speed-up, through the Game harness. Staff writes a location with a
 * manager on each of its workplaces before a restart, so income runs without taps. The tests then
 * shift stored times back in the data (the pause, the last duration append, the speed-up start)
 * and pause, resume or restart. They compare the money with IncomeUtils' results over the helper's
 * LocationDataContainer or with a measured normal pace.
 */
using System;
using System.Collections.Generic;
using Mafia.App;
using Mafia.App.Comics;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mafia.Tests
{
    /// J07 income while away, J08 other locations' background income, J26 video speed-up.
    [Collection("engine")]
    public class IncomeTests
    {
        private const string Dialog = "Canvas/DialogsParent/dialog_get_passive_income(Clone)";

        /// Managers on the location's delivering, collecting and a robbery (bought here), the intro seen.
        private static void Staff(LocationType type)
        {
            ComicsUtils.SetComicsShown(ComicsType.PRE_START_1, true);
            var data = MafiaContext.DataHelper;
            // A location is only added when absent, so a call for a location already in the data
            // reuses the stored one.
            if (data.GetLocation(type) == null) data.Set(new Location { Type = type, Purchased = true });
            // Robbery number 1 is written first so that GetRobberyWorkplace(type, 1) below finds
            // it.
            data.Set(new Robbery { LocationType = type, Number = 1, Level = 1, Purchased = true, SkinNumber = 1, NameKey = "robbery" });
            var workplaces = new List<Workplace>();
            // The location's existing deliverings are staffed, and a level-1 delivering is made
            // only when there is none. The collecting workplace is handled the same way.
            workplaces.AddRange(data.Get<Delivering>().FindAll(w => w.LocationType == type));
            if (workplaces.Count == 0) workplaces.Add(new Delivering { LocationType = type, Level = 1, Purchased = true, Number = 1 });
            workplaces.Add(data.GetCollectingWorkplace(type) ?? new Collecting { LocationType = type, Level = 1, Purchased = true, Number = 1 });
            workplaces.Add(data.GetRobberyWorkplace(type, 1));
            foreach (var workplace in workplaces)
            {
                // Each workplace gets its own Capacity manager, whose Id is read after the manager
                // is saved and before the workplace is.
                var manager = new Manager { LocationType = type, BonusType = ManagerBonusType.Capacity, NameKey = "manager" };
                data.Set(manager);
                workplace.ManagerId = manager.Id;
                data.Set(workplace);
            }
        }

        [Fact]
        public void AfterAStoredPauseTheDialogOffersTheIncomeAndEachButtonCreditsItOnce()
        {
            using var first = new Game().Started();
            Staff(LocationType.City);
            var game = first.Restart();
            var container = MafiaContext.IncomeHelper.LocationDataContainer;
            // Each PASSIVE_INCOME_COLLECTED message is recorded with its value and duration, so
            // the count shows how many times a button credited.
            var collected = new List<(double value, double seconds)>();
            Action<Bundle> listener = b => collected.Add((b.Get<double>(MessageKeys.PASSIVE_INCOME_VALUE), b.Get<double>(MessageKeys.DURATION_VALUE)));
            Messenger.AddListener(MessageKeys.PASSIVE_INCOME_COLLECTED, listener);
            try
            {
                // A short pause (the mistake): no dialog, and its time is not carried over.
                Player.Pause(true);
                // Resuming right after pausing, within the same frame, shows no dialog.
                Player.Pause(false);
                Player.Frame();
                Assert.DoesNotContain(Dialog, game.Screen);

                // An hour away (the pause stored an hour back, after the last resume): "collect" credits the income once.
                Player.Pause(true);
                // Both stored values are rewritten while paused, so the resume reads a pause time
                // an hour old.
                MafiaContext.DataHelper.SetLong("DataHelper_pause_time", DateTime.UtcNow.Ticks - TimeSpan.TicksPerHour);
                MafiaContext.DataHelper.SetLong("IncomeHelper_last_duration_append_time", 0);
                Player.Pause(false);
                Player.Frame();
                double money = PlayerState.GetMoneyCount();
                game.Click(Dialog + "/regularCollectButton");
                Assert.Single(collected);
                var (value, seconds) = collected[0];
                // The duration is 3600 s plus the few seconds of frames run since. The value must
                // equal IncomeUtils' passive income for that many ticks; for example, 3600.5 s is
                // 36,005,000,000 ticks.
                Assert.InRange(seconds, 3600, 3610);
                Assert.Equal(IncomeUtils.GetPassiveIncome((long)(seconds * TimeSpan.TicksPerSecond), container), value, 6);
                Assert.True(value > 0);
                // The frame after the click may also bring one active delivery (30).
                Assert.InRange(PlayerState.GetMoneyCount() - money, value, value + 30);
                Assert.DoesNotContain(Dialog, game.Screen);

                // Started again two hours later: "x2" plays the video and credits twice the income.
                MafiaContext.DataHelper.SetLong("DataHelper_pause_time", DateTime.UtcNow.Ticks - 2 * TimeSpan.TicksPerHour);
                MafiaContext.DataHelper.SetLong("IncomeHelper_last_duration_append_time", 0);
                game = game.Restart();
                Assert.Contains(Dialog, game.Screen);
                money = PlayerState.GetMoneyCount();
                game.Click(Dialog + "/x2CollectButton");
                // A second of game time passes after the x2 click before the count is checked.
                game.Wait(1);
                Assert.Equal(2, collected.Count);
                (value, seconds) = collected[1];
                Assert.InRange(seconds, 7200, 7210);
                // Twice the computed income for the duration; for example, 7200 s gives twice the
                // passive income of 72,000,000,000 ticks.
                Assert.Equal(2 * IncomeUtils.GetPassiveIncome((long)(seconds * TimeSpan.TicksPerSecond), container), value, 6);
                Assert.DoesNotContain(Dialog, game.Screen);
            }
            finally
            {
                Messenger.RemoveListener(MessageKeys.PASSIVE_INCOME_COLLECTED, listener);
            }
        }

        /// J08: in the City, the bought Village earns every 5 s, with its location bonus until that runs out.
        [Fact]
        public void AnotherBoughtLocationEarnsEveryFiveSecondsAndItsSpentBonusIsDropped()
        {
            using var first = new Game().Started();
            Staff(LocationType.Village);
            // The asserts expect this bonus spent after the first 5 s tick. After 5 s the money
            // grows by income × 2 × 5, and after 10 s by income × 3 × 5, so the second tick has no
            // boost.
            var bonus = new Bonus { PlaceType = BonusPlaceType.Location, SpeedRatio = 2, CapacityRatio = 1, Duration = 1, StartTime = 1 };
            MafiaContext.DataHelper.Set(bonus);
            var village = MafiaContext.DataHelper.GetLocation(LocationType.Village);
            // The Id is taken from the stored bonus row.
            village.BonusId = MafiaContext.DataHelper.Get<Bonus>()[0].Id;
            MafiaContext.DataHelper.Set(village);
            var game = first.Restart();
            // The Village's per-second active income without the bonus, read after the restart.
            double income = IncomeUtils.GetActiveIncomePerSecond(MafiaContext.IncomeHelper.LocationDataContainer.Get(LocationType.Village));
            Assert.True(income > 0);

            double money = PlayerState.GetMoneyCount();
            game.Wait(5);
            Assert.Equal(money + income * 2 * 5, PlayerState.GetMoneyCount(), 6);
            Assert.Empty(MafiaContext.DataHelper.Get<Bonus>());
            // Once spent, the bonus row is removed and the Village's BonusId is set back to 0.
            Assert.Equal(0, MafiaContext.DataHelper.GetLocation(LocationType.Village).BonusId);
            game.Wait(5);
            Assert.Equal(money + income * 3 * 5, PlayerState.GetMoneyCount(), 6);
        }

        /// J26: the video doubles the workers' pace; a stored start resumes it; the play button waits out the hour's cooldown.
        [Fact]
        public void TheVideoDoublesThePaceAndThePlayButtonWaitsOutTheCooldown()
        {
            const string SpeedUp = "Canvas/Interface/speedUpButton", Play = "Canvas/DialogsParent/dialog_view_video(Clone)/positiveButton";
            const string Start = "City_last_speed_up_time";
            using var first = new Game().Started();
            Staff(LocationType.City);
            Mafia.App.Plot.Locks.LockUtils.SetUnlocked(Mafia.App.Plot.Locks.LockType.SPEED_UP, true);
            ComicsUtils.SetComicsShown(ComicsType.SCIENTIST_SPEED_UP_ACCESS, true);
            var game = first.Restart();
            // Collects the exceptions logged from here on, across the restarts below, and checks
            // them empty at the end.
            var errors = Game.Exceptions();
            // The first 60 s are skipped so the normal measure below covers steady work.
            game.Wait(60); // the first loot on its way
            double before = PlayerState.GetMoneyCount();
            game.Wait(120);
            // Money earned in 120 s at the normal pace, used as the base of the ratio below.
            double normal = PlayerState.GetMoneyCount() - before;

            game.Click(SpeedUp);
            Assert.True(Player.Find(Play).GetComponent<Button>().interactable);
            game.Click(Play);
            // The start is stored in ticks, within a minute of now.
            Assert.InRange(DateTime.UtcNow.Ticks - MafiaContext.DataHelper.GetLong(Start), 0, TimeSpan.TicksPerMinute);
            Assert.False(Player.Find(SpeedUp).GetComponent<Button>().interactable);
            before = PlayerState.GetMoneyCount();
            game.Wait(120);
            // Doubled: every step runs at twice its pace, and no step twice over.
            Assert.InRange((PlayerState.GetMoneyCount() - before) / normal, 1.8, 2.4);

            // Started again while it runs: resumed. Later, within the hour: the play button is disabled.
            game = game.Restart();
            // Restarted while the speed-up runs, the stored start keeps the button disabled.
            Assert.False(Player.Find(SpeedUp).GetComponent<Button>().interactable);
            // A start 30 minutes ago is within the hour, so play is disabled; at 61 minutes the
            // hour has passed and play is enabled.
            foreach (var (minutesAgo, playable) in new[] { (30, false), (61, true) })
            {
                MafiaContext.DataHelper.SetLong(Start, DateTime.UtcNow.Ticks - minutesAgo * TimeSpan.TicksPerMinute);
                game = game.Restart();
                game.Click(SpeedUp);
                Assert.Equal(playable, Player.Find(Play).GetComponent<Button>().interactable);
            }
            Assert.Empty(errors);
        }
    }
}
