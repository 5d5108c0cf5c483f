/*
 * Tests daily and permanent tasks against the running game. SetDayTasks rewrites the stored day
 * tasks to chosen setups with a 3-diamond reward and broadcasts the change. Each test then acts
 * through clicks, waits or state calls. Stored reads a task back by id, so the checks see what the
 * game saved rather than the test's own array entry. Rows are claimed through the tasks dialog,
 * whose paths all start from Dialog.
 */
using System.Linq;
using Mafia.App;
using Mafia.App.Chests;
using Mafia.App.Comics;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Tasks;
using Mafia.Library;
using UnityEngine;
using Xunit;
using Task = Mafia.App.Tasks.Task;

namespace Mafia.Tests
{
    [Collection("engine")]
    public class TasksJobTests
    {
        private const string Dialog = "Canvas/DialogsParent/dialog_tasks(Clone)/";

        /// The day's tasks as given setups, each paying 3 diamonds, then reloaded as the game reloads them.
        private static Task[] SetDayTasks(params int[] setups)
        {
            // Day tasks are chosen by their container entry's time span and sorted by Id, so
            // setups[i] lands on the same task each run. setups needs at least as many values as
            // there are day tasks, or the indexing throws.
            var day = MafiaContext.DataHelper.Get<Task>().Where(t => TasksContainer.Get(t).TimeSpan == TaskTimeSpan.DAY).OrderBy(t => t.Id).ToArray();
            for (int i = 0; i < day.Length; i++)
            {
                // Each task is reset to unstarted, with diamonds as its only reward, so the reward
                // counts below stay exact.
                day[i].SetupNumber = setups[i];
                day[i].Value = 0;
                day[i].Completed = day[i].Taken = false;
                day[i].DiamondsCount = 3;
                day[i].MoneyCountMinutes = day[i].BonusCount = day[i].ChestCount = 0;
                MafiaContext.DataHelper.Set(day[i]);
            }
            // The broadcast comes after every write, so listeners reload once, with the full set.
            Messenger.Broadcast("MessageKeys_tasks_changed");
            return day;
        }

        /// <summary>
        /// Single throws if the id is missing or stored twice, and that fails the test.
        /// </summary>
        private static Task Stored(Task task) => MafiaContext.DataHelper.Get<Task>().Single(t => t.Id == task.Id);

        /// Hiring a manager completes the hire task; the button pulses; the dialog pays its reward once.
        [Fact]
        public void AHiredManagerCompletesItsTaskWhoseRewardIsPaidOnce()
        {
            using var game = new Game().Started();
            var day = SetDayTasks(46, 21, 6, 26, 41); // hire 1 manager, 5 upgrades, a floor, a bonus, 10 minutes' play
            // The added 1000 covers the manager's price.
            PlayerState.AppendMoneyCount(1000);
            game.Click("Delivering/managerView/button");
            game.Click("Canvas/DialogsParent/dialog_hire_manager(Clone)/hireButton");
            Assert.True(Stored(day[0]).Completed);
            Assert.False(Stored(day[1]).Completed);
            // The enabled YoYo effect on the tasks button is the pulse that signals a reward to
            // collect.
            Assert.True(Player.Find("Canvas/Interface/TasksButton").GetComponent<YoYoEffect>().enabled);

            game.Click("Canvas/Interface/TasksButton");
            Assert.Contains("Hire 1 manager", game.Screen);
            var points = Player.Find(Dialog + "tasksList/ActiveTaskListItemView(Clone)").GetComponentInChildren<Mafia.App.Tasks.View.TaskPoints>().transform;
            Assert.Equal(1, points.Cast<Transform>().Count(p => p.gameObject.activeInHierarchy)); // its setup's one point
            // Read just before the claim, so the check is a difference of exactly 3.
            long diamonds = PlayerState.GetDiamondsCount();
            game.Click(Dialog + "tasksList/ActiveTaskListItemView(Clone)/getButton");
            Assert.Equal(diamonds + 3, PlayerState.GetDiamondsCount());
            Assert.True(Stored(day[0]).Taken);
            // After the reward animation and a close, reopening the dialog must show no get button
            // for the claimed row, so the reward cannot be paid twice.
            game.Wait(3);
            game.Click(Dialog + "closeButton");
            game.Wait(1);
            game.Click("Canvas/Interface/TasksButton");
            Assert.Null(Player.Find(Dialog + "tasksList/ActiveTaskListItemView(Clone)/getButton"));
        }

        /// Two bonus rewards claimed one after the other: each row flies its own bonus, and both are stored.
        [Fact]
        public void TwoBonusRewardsClaimedOneAfterTheOtherBothLand()
        {
            using var game = new Game().Started();
            // Collects exceptions logged from here on. The final Empty check catches failures in
            // the bonus fly-out that would leave the counts intact.
            var errors = Game.Exceptions();
            // Only the first two tasks, hire and upgrades, are set complete, each paying one bonus
            // instead of diamonds.
            foreach (var task in SetDayTasks(46, 21, 6, 26, 41).Take(2))
            {
                task.Value = TasksContainer.Get(task).CompleteValue;
                task.Completed = true;
                task.DiamondsCount = 0;
                task.BonusCount = 1;
                MafiaContext.DataHelper.Set(task);
            }
            Messenger.Broadcast("MessageKeys_tasks_changed");
            game.Click("Canvas/Interface/TasksButton");
            // The same row path is clicked twice. The second time it has to reach the row still
            // unclaimed, or the second bonus is never stored.
            for (int i = 0; i < 2; i++)
            {
                game.Click(Dialog + "tasksList/ActiveTaskListItemView(Clone)/getButton");
                game.Wait(3);
            }
            // Two stored bonuses show that neither claim overwrote the other.
            Assert.Equal(2, MafiaContext.DataHelper.GetAvailableBonuses().Count);
            Assert.Empty(errors);
        }

        /// The whole day's set pays its gold chest once, and counts for the permanent all-daily task.
        [Fact]
        public void TheCompletedDaySetPaysItsChestOnce()
        {
            using var game = new Game().Started();
            // With all five tasks complete and claimed, only the all-tasks row has a reward left.
            foreach (var task in SetDayTasks(46, 21, 6, 26, 41))
            {
                task.Value = TasksContainer.Get(task).CompleteValue;
                task.Completed = task.Taken = true;
                MafiaContext.DataHelper.Set(task);
            }
            Messenger.Broadcast("MessageKeys_tasks_changed");
            // again is the same instance. The loop opens the dialog twice: the first pass claims
            // the chest and the second expects no get button.
            var again = game;
            for (int i = 0; i < 2; i++)
            {
                again.Click("Canvas/Interface/TasksButton");
                var get = Player.Find(Dialog + "tasksList/AllTasksCompleteListItemView(Clone)/getButton");
                // PathOf turns the found object back into a path that Click accepts.
                if (i == 0) again.Click(Player.PathOf(get));
                else Assert.Null(get);
                again.Wait(3);
                again.Click(Dialog + "closeButton");
                again.Wait(1);
            }
            // One gold chest after two openings shows the set pays once.
            Assert.Equal(1, ChestUtils.GetChestsCount(ChestType.GOLD));
            Assert.True(TaskUtils.IsAllPrizesTaken(TaskTimeSpan.DAY));
        }

        /// The events that were broadcast nowhere now come from their actions: play time, a bonus bought, the comics.
        [Fact]
        public void PlayTimeABoughtBonusAndTheComicsAdvanceTheirTasks()
        {
            using var game = new Game().Started();
            // Reordered so the play-time task is day[0] and the bonus task day[1].
            var day = SetDayTasks(41, 26, 46, 21, 6);
            // Eleven seconds at 5 s a tick gives one or two ticks, so 5 or 10, depending on where
            // the first tick falls.
            game.Wait(11);
            Assert.InRange(Stored(day[0]).Value, 5, 10); // 5 s a tick

            // The 100 diamonds pay for the first bonus cell in the shop.
            PlayerState.AppendDiamondsCount(100);
            game.Click("Canvas/Interface/shopButton");
            game.Click("Canvas/DialogsParent/dialog_shop(Clone)/listView/bonuses(Clone)/cell0/buyButton");
            Assert.True(Stored(day[1]).Completed);

            // Marks every comic except NONE as shown. The watch-all task is then searched by type
            // among all stored tasks.
            foreach (ComicsType type in System.Enum.GetValues(typeof(ComicsType)))
                if (type != ComicsType.NONE) ComicsUtils.SetComicsShown(type, true);
            Assert.Contains(MafiaContext.DataHelper.Get<Task>(), t => TasksContainer.Get(t).Type == TaskType.WATCH_ALL_COMICSES && t.Completed);
        }

        /// The family's people are the workers and the managers: the worker that level 50 of a floor adds counts.
        [Fact]
        public void AWorkerBoughtWithAnUpgradeMovesThePeopleTask()
        {
            using var game = WorkplacePurchaseTests.City(1e9);
            WorkplacePurchaseTests.Swipe(game, "moneyPriceText");
            game.Click("Canvas/DialogsParent/dialog_buy_workplace(Clone)/buyButton");
            // Reads the stored value of the one PEOPLE_COUNT task; Single fails if there is none
            // or more than one.
            double People() => MafiaContext.DataHelper.Get<Task>().Single(t => TasksContainer.Get(t).Type == TaskType.PEOPLE_COUNT).Value;
            Assert.Equal(3, People()); // a worker at each of the three workplaces
            game.Click("Robbery(Clone)/upgradeView");
            // With the 10X step, five purchases take the new floor from 1 to 51, across level 50.
            game.Click("Canvas/DialogsParent/dialog_buy_upgrades(Clone)/toggle10X");
            for (int i = 0; i < 5; i++) game.Click("Canvas/DialogsParent/dialog_buy_upgrades(Clone)/positiveButton");
            Assert.Equal(51, MafiaContext.DataHelper.GetRobberyWorkplace(Mafia.App.Gameplay.Model.Locations.LocationType.City, 1).Level);
            Assert.Equal(4, People());
        }
    }
}
