/*
 * Turns game events into quest progress. Each Messenger handler maps an event to a task type and
 * an amount and passes them to UpdateTasks. UpdateTasks walks the unfinished tasks in the shared
 * _tasks list, adds to or raises their stored value, marks them completed, saves each through
 * DataHelper and broadcasts a completion message. OnTaskCompleted then checks whether every daily
 * or every weekly task is done and feeds that back in as progress for the matching aggregate task.
 * _tasks is loaded in OnEnable and reloaded whenever the tasks-changed message arrives, so all
 * handlers work on that one list.
 */
using Mafia.App.Common;
using Mafia.App.Comics;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.Model.Workplaces.Upgrades;
using Mafia.App.Ui.Prizes;
using Mafia.Library;
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Mafia.App.Tasks
{
    public class TaskController : MonoBehaviour
    {
        [SerializeField]
        private BonusesSetup _bonusesSetup;

        /// <summary>
        /// Cache of stored tasks. It is null until ReloadTasks runs in OnEnable, and both
        /// HasNotTakenTasks and UpdateTasks read it, so they need OnEnable to have run first.
        /// </summary>
        private List<Task> _tasks;

        private void OnEnable()
        {
            TaskUtils.RefreshTasks(TaskTimeSpan.DAY, _bonusesSetup);
            TaskUtils.RefreshTasks(TaskTimeSpan.WEEK, _bonusesSetup);
            TaskUtils.RefreshTasks(TaskTimeSpan.ETERNAL, _bonusesSetup);
            // Runs after all three refresh calls and before the catch-up calls below, which
            // iterate _tasks and would fail on a null list.
            ReloadTasks();
            // These three handlers read current game state rather than event data. Calling them
            // here credits locations, head count and comics reached while no listener was
            // subscribed.
            OnLocationPurchased();
            OnPeopleCountChanged();
            OnComicsShown();
            // Every key added here pairs with a RemoveListener in OnDisable; the two lists must
            // stay in step or a handler stays attached after the component is disabled.
            Messenger.AddListener("MessageKeys_tasks_changed", ReloadTasks);
            Messenger.AddListener("MessageKeys_wanted_search_completed", OnWantedSearchCompleted);
            Messenger.AddListener(MessageKeys.ROBBERY_PURCHASED, OnRobberyPurchased);
            Messenger.AddListener("MessageKeys_bonus_used", OnBonusUsed);
            Messenger.AddListener(MessageKeys.UPGRADE_PURCHASED, OnUpgradePurchased);
            Messenger.AddListener("MessageKeys_bonus_purchased", OnBonusPurchased);
            Messenger.AddListener(MessageKeys.DIAMONDS_UPDATED, OnDiamondsChanged);
            Messenger.AddListener(MessageKeys.PASSIVE_INCOME_COLLECTED, OnPassiveIncomeCollected);
            Messenger.AddListener("MessageKeys_active_income_collected", OnActiveIncomeCollected);
            Messenger.AddListener("MessageKeys_active_time_passed", OnActiveIncomeTimePassed);
            Messenger.AddListener("MessageKeys_manager_purchased", OnManagerPurchased);
            Messenger.AddListener("MessageKeys_location_purchased", OnLocationPurchased);
            Messenger.AddListener("MessageKeys_location_initialized", OnLocationInitialized);
            Messenger.AddListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
            Messenger.AddListener("MessageKeys_chest_opened", OnChestOpened);
            Messenger.AddListener("MessageKeys_daily_prize_collected", OnDailyPrizeCollected);
            Messenger.AddListener("MessageKeys_comics_shown", OnComicsShown);
            Messenger.AddListener("MessageKeys_fb_page_opened", OnFbPageOpened);
            Messenger.AddListener("MessageKeys_vk_page_opened", OnVkPageOpened);
            Messenger.AddListener("MessageKeys_youtube_page_opened", OnYoutubePageOpened);
            Messenger.AddListener("MessageKeys_inst_page_opened", OnInstPageOpened);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("MessageKeys_tasks_changed", ReloadTasks);
            Messenger.RemoveListener("MessageKeys_wanted_search_completed", OnWantedSearchCompleted);
            Messenger.RemoveListener(MessageKeys.ROBBERY_PURCHASED, OnRobberyPurchased);
            Messenger.RemoveListener("MessageKeys_bonus_used", OnBonusUsed);
            Messenger.RemoveListener(MessageKeys.UPGRADE_PURCHASED, OnUpgradePurchased);
            Messenger.RemoveListener("MessageKeys_bonus_purchased", OnBonusPurchased);
            Messenger.RemoveListener(MessageKeys.DIAMONDS_UPDATED, OnDiamondsChanged);
            Messenger.RemoveListener(MessageKeys.PASSIVE_INCOME_COLLECTED, OnPassiveIncomeCollected);
            Messenger.RemoveListener("MessageKeys_active_income_collected", OnActiveIncomeCollected);
            Messenger.RemoveListener("MessageKeys_active_time_passed", OnActiveIncomeTimePassed);
            Messenger.RemoveListener("MessageKeys_manager_purchased", OnManagerPurchased);
            Messenger.RemoveListener("MessageKeys_location_purchased", OnLocationPurchased);
            Messenger.RemoveListener("MessageKeys_location_initialized", OnLocationInitialized);
            Messenger.RemoveListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
            Messenger.RemoveListener("MessageKeys_chest_opened", OnChestOpened);
            Messenger.RemoveListener("MessageKeys_daily_prize_collected", OnDailyPrizeCollected);
            Messenger.RemoveListener("MessageKeys_comics_shown", OnComicsShown);
            Messenger.RemoveListener("MessageKeys_fb_page_opened", OnFbPageOpened);
            Messenger.RemoveListener("MessageKeys_vk_page_opened", OnVkPageOpened);
            Messenger.RemoveListener("MessageKeys_youtube_page_opened", OnYoutubePageOpened);
            Messenger.RemoveListener("MessageKeys_inst_page_opened", OnInstPageOpened);
        }

        /// <summary>
        /// True when some task is completed but its reward is not yet taken; TaskPulseButton uses
        /// this to decide whether to pulse.
        /// </summary>
        public bool HasNotTakenTasks()
        {
            return _tasks.Any(task => task.Completed && !task.Taken);
        }

        private void ReloadTasks()
        {
            _tasks = MafiaContext.DataHelper.Get<Task>().ToList();
        }

        private void UpdateTasks(TaskType taskType, double value)
        {
            // Completed tasks are skipped, so a finished task never changes here, and repeated
            // events add nothing to it.
            foreach (var task in _tasks.Where(task => !task.Completed))
            {
                var taskSetup = TasksContainer.Get(task);
                if (taskSetup.Type != taskType)
                    continue;
                // Cumulative tasks add each amount. With CompleteValue 10 and Value 8, an event
                // worth 3 makes Value 11 and completes the task.
                if (!taskSetup.Oneshot)
                {
                    task.Value += value;
                    if (task.Value >= taskSetup.CompleteValue)
                    {
                        task.Completed = true;
                        // OnTaskCompleted runs before the broadcast and may call UpdateTasks again
                        // for an aggregate task while this loop is still iterating.
                        OnTaskCompleted(taskSetup);
                        Messenger.Broadcast("MessageKeys_task_completed", new Bundle().Set("MessageKeys_task_value", task));
                    }
                    // Saved even when nothing completed, so the accumulated progress is stored.
                    MafiaContext.DataHelper.Set(task);
                }
                else
                {
                    // One-shot tasks keep the highest value seen and complete only when a single
                    // reading reaches the target. A workplace at level 25 against CompleteValue 20
                    // completes; two readings of 12 never do.
                    if (task.Value < value)
                        task.Value = value;
                    if (value >= taskSetup.CompleteValue)
                    {
                        task.Completed = true;
                        OnTaskCompleted(taskSetup);
                        Messenger.Broadcast("MessageKeys_task_completed", new Bundle().Set("MessageKeys_task_value", task));
                    }
                    MafiaContext.DataHelper.Set(task);
                }
            }
        }

        private void OnTaskCompleted(TaskSetup taskSetup)
        {
            // Completing the last unfinished daily task credits COMPLETE_ALL_DAILY_TASKS, and the
            // weekly check works the same way. The return skips the weekly check, which a daily
            // task cannot meet because a setup has one TimeSpan.
            if (taskSetup.TimeSpan == TaskTimeSpan.DAY && _tasks.Where(tmpTask => TasksContainer.Get(tmpTask).TimeSpan == TaskTimeSpan.DAY).All(tmpTask => tmpTask.Completed))
            {
                OnAllDailyTasksCompleted();
                return;
            }
            if (taskSetup.TimeSpan == TaskTimeSpan.WEEK && _tasks.Where(tmpTask => TasksContainer.Get(tmpTask).TimeSpan == TaskTimeSpan.WEEK).All(tmpTask => tmpTask.Completed))
                OnAllWeeklyTasksCompleted();
        }

        private void OnWantedSearchCompleted()
        {
            UpdateTasks(TaskType.COMPLETE_HUNTS, 1);
        }

        private void OnRobberyPurchased(Bundle bundle)
        {
            // Counts one purchase, then passes robbery.Number to the count task for the robbery's
            // location. A location type outside the switch gets only the purchase count.
            UpdateTasks(TaskType.BUY_ROBBERY, 1);
            var robbery = bundle.Get<Robbery>(MessageKeys.ROBBERY_PURCHASED_VALUE);
            switch (robbery.LocationType)
            {
                case LocationType.City:
                    UpdateTasks(TaskType.REACH_CITY_ROBBERIES_COUNT, robbery.Number);
                    break;
                case LocationType.Village:
                    UpdateTasks(TaskType.REACH_VILLAGE_ROBBERIES_COUNT, robbery.Number);
                    break;
                case LocationType.Bank:
                    UpdateTasks(TaskType.REACH_BANK_ROBBERIES_COUNT, robbery.Number);
                    break;
                case LocationType.Desert:
                    UpdateTasks(TaskType.REACH_DESERT_ROBBERIES_COUNT, robbery.Number);
                    break;
            }
            OnPeopleCountChanged();
        }

        private void OnBonusUsed(Bundle bundle)
        {
            UpdateTasks(TaskType.BONUS_USES, 1);
            var bonus = bundle.Get<Bonus>("MessageKeys_bonus_value");
            // Counts as a x50 bonus when the product of the ratios reaches 50: speed 10 with
            // capacity 5 qualifies, but 7 with 7 (49) does not.
            if (bonus.SpeedRatio * bonus.CapacityRatio >= 50)
                UpdateTasks(TaskType.USE_X50_BONUS, 1);
        }

        private void OnUpgradePurchased(Bundle bundle)
        {
            CalculatedUpgradeInfo calculatedUpgradeInfo = bundle.Get<CalculatedUpgradeInfo>("MessageKeys_upgrade_info_value");
            // LevelsCount is added, so buying several levels at once advances BUY_UPGRADES by all
            // of them.
            UpdateTasks(TaskType.BUY_UPGRADES, calculatedUpgradeInfo.LevelsCount);
            if (calculatedUpgradeInfo.WorkersCountBonus > 0)
            {
                UpdateTasks(TaskType.UP_ROBBERS_COUNT, calculatedUpgradeInfo.WorkersCountBonus);
                OnPeopleCountChanged();
            }
            var workplace = bundle.Get<Workplace>(MessageKeys.WORKPLACE_VALUE);
            // REACH_LVL gets the workplace's current level, not an increment.
            UpdateTasks(TaskType.REACH_LVL, workplace.Level);
        }

        private void OnBonusPurchased()
        {
            UpdateTasks(TaskType.BUY_BONUSES, 1);
        }

        private void OnDiamondsChanged(Bundle bundle)
        {
            var diamondsChange = bundle.Get<long>(MessageKeys.DIAMONDS_CHANGE_VALUE);
            // Only gains count; a negative change from spending is ignored, and so is a credit with
            // a negative delay, which its prize or chest dialog announces again when it hides.
            if (diamondsChange > 0 && bundle.Get<float>(MessageKeys.VALUE_UPDATE_DELAY) >= 0)
                UpdateTasks(TaskType.EARN_DIAMONDS, diamondsChange);
        }

        private void OnPassiveIncomeCollected(Bundle bundle)
        {
            // The collected duration is the amount passed.
            UpdateTasks(TaskType.TAKE_PASSIVE_FOR_TIME, bundle.Get<double>(MessageKeys.DURATION_VALUE));
        }

        private void OnActiveIncomeTimePassed(Bundle bundle)
        {
            UpdateTasks(TaskType.TAKE_ACTIVE_FOR_TIME, bundle.Get<double>(MessageKeys.DURATION_VALUE));
        }

        private void OnActiveIncomeCollected(Bundle bundle)
        {
        }

        private void OnManagerPurchased()
        {
            UpdateTasks(TaskType.BUY_MANAGER, 1);
            OnPeopleCountChanged();
        }

        private void OnLocationPurchased()
        {
            // Checks every location's purchased flag, not only the one just bought, which lets
            // OnEnable use this as a catch-up. Tasks that are already completed ignore the
            // repeats.
            if (LocationUtils.GetLocation(LocationType.Village).Purchased)
                UpdateTasks(TaskType.BUY_VILLAGE_LOCATION, 1);
            if (LocationUtils.GetLocation(LocationType.Bank).Purchased)
                UpdateTasks(TaskType.BUY_BANK_LOCATION, 1);
            if (LocationUtils.GetLocation(LocationType.Desert).Purchased)
                UpdateTasks(TaskType.BUY_DESERT_LOCATION, 1);
        }

        private void OnLocationInitialized()
        {
            OnPeopleCountChanged();
        }

        private void OnMoneyChanged(Bundle bundle)
        {
            var moneyChange = bundle.Get<double>(MessageKeys.MONEY_CHANGE_VALUE);
            // Only positive money changes count toward EARN_MONEY (once: see OnDiamondsChanged).
            if (moneyChange > 0 && bundle.Get<float>(MessageKeys.VALUE_UPDATE_DELAY) >= 0)
                UpdateTasks(TaskType.EARN_MONEY, moneyChange);
        }

        private void OnPeopleCountChanged()
        {
            // Head count is the workers across all workplaces plus the managers. Workplaces with 3
            // and 4 workers and 2 managers give 9. Stored rows hold no worker count: it is rebuilt
            // from the level, as GameBalance.InitializeWorkplace does.
            var count = MafiaContext.DataHelper.GetAllWorkplaces().Sum(workplace => 1 + SpecialUpgradesContainer.Get(workplace, 0, workplace.Level).Sum(upgrade => upgrade.WorkersCountBonus));
            count += MafiaContext.DataHelper.Get<Manager>().Count();
            UpdateTasks(TaskType.PEOPLE_COUNT, count);
        }

        private void OnChestOpened()
        {
            this.UpdateTasks(TaskType.OPEN_CHESTS, 1);
        }

        private void OnDailyPrizeCollected(Bundle bundle)
        {
            // Passes the Day of the collected prize as the amount, not a count of one per
            // collection.
            this.UpdateTasks(TaskType.GET_DAILY_PRIZES, bundle.Get<DailyPrizeItem>("MessageKeys_daily_prize_value").Day);
        }

        private void OnComicsShown()
        {
            // Credits WATCH_ALL_COMICSES only once every ComicsType other than NONE has been
            // shown.
            if (Enum.GetValues(typeof(ComicsType)).Cast<ComicsType>().All(type => type == ComicsType.NONE || ComicsUtils.IsComicsShown(type)))
                this.UpdateTasks(TaskType.WATCH_ALL_COMICSES, 1);
        }

        private void OnFbPageOpened()
        {
            UpdateTasks(TaskType.VISIT_FB, 1);
        }

        private void OnVkPageOpened()
        {
            UpdateTasks(TaskType.VISIT_VK, 1);
        }

        private void OnYoutubePageOpened()
        {
            UpdateTasks(TaskType.VISIT_YOUTUBE, 1);
        }

        private void OnInstPageOpened()
        {
            UpdateTasks(TaskType.VISIT_INST, 1);
        }

        /// <summary>
        /// Public, and also reached from OnTaskCompleted when the last daily task finishes.
        /// </summary>
        public void OnAllDailyTasksCompleted()
        {
            UpdateTasks(TaskType.COMPLETE_ALL_DAILY_TASKS, 1);
        }

        public void OnAllWeeklyTasksCompleted()
        {
            UpdateTasks(TaskType.COMPLETE_ALL_WEEKLY_TASKS, 1);
        }
    }
}
