/*
 * Dialog with daily, weekly and permanent tabs that lists tasks in one recycled list view with
 * three row kinds. Choosing a tab refreshes that span's tasks through TaskUtils, loads and sorts
 * them, and rebuilds the item list. Daily and weekly lists end with a summary row that holds the
 * whole task list. Collecting a single task re-renders only its row, while collecting the set's
 * chest records it and switches the list to permanent tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Mafia.Library.Dialogs;
using Mafia.Library.View;

using Mafia.App.Chests;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Bonuses;

namespace Mafia.App.Tasks.View
{
    public class TasksListDialog : Dialog, OptimizedTypedListView.IListAdapter
    {
        [SerializeField]
        private TasksListHeaderButton _dailyButton;

        [SerializeField]
        private TasksListHeaderButton _weeklyButton;

        [SerializeField]
        private TasksListHeaderButton _eternalButton;

        [SerializeField]
        private OptimizedTypedListView _tasksList;

        [SerializeField]
        private BonusesSetup _bonusesSetup;

        /// <summary>
        /// Holds Task items and, on the daily and weekly tabs, one trailing List&lt;Task&gt;;
        /// GetViewTypeNumber tells them apart by type.
        /// </summary>
        private List<object> _listItems = new List<object>();

        private TaskTimeSpan _timeSpan;


        protected override void Start()
        {
            base.Start();

            _tasksList.SetAdapter(this);

            // The daily tab is filled and checked before the handlers are subscribed, so setting
            // IsChecked here doesn't rebuild the list a second time.
            SetDailyTasksCurrent(true);
            _dailyButton.IsChecked = true;

            _dailyButton.OnCheckChanged   += SetDailyTasksCurrent;
            _weeklyButton.OnCheckChanged  += SetWeeklyTasksCurrent;
            _eternalButton.OnCheckChanged += SetEternalTasksCurrent;
        }


        private void SetDailyTasksCurrent(bool isChecked)
        {
            if (isChecked)
            {
                // Unchecking the other tabs fires their handlers with false, which they ignore.
                _weeklyButton.IsChecked  = false;
                _eternalButton.IsChecked = false;

                TaskUtils.RefreshTasks(TaskTimeSpan.DAY, _bonusesSetup);

                List<Task> tasks = new List<Task>(MafiaContext.DataHelper.Get<Task>().Where(task => TasksContainer.Get(task).TimeSpan == TaskTimeSpan.DAY));
                tasks.Sort(SortTasks);

                _listItems = new List<object>(tasks);
                // Appends the summary row as a copy of the sorted tasks; the scroll is then reset
                // to the top and disabled, and only the permanent tab keeps scrolling.
                _listItems.Add(new List<Task>(_listItems.Cast<Task>()));

                _tasksList.OnItemsChanged();
                _tasksList.ScrollRect.verticalNormalizedPosition = 1;
                _tasksList.ScrollRect.enabled = false;
            }
        }


        private void SetWeeklyTasksCurrent(bool isChecked)
        {
            if (isChecked)
            {
                _dailyButton.IsChecked = false;
                _eternalButton.IsChecked = false;

                TaskUtils.RefreshTasks(TaskTimeSpan.WEEK, _bonusesSetup);

                List<Task> tasks = new List<Task>(MafiaContext.DataHelper.Get<Task>().Where(task => TasksContainer.Get(task).TimeSpan == TaskTimeSpan.WEEK));
                tasks.Sort(SortTasks);

                _listItems = new List<object>(tasks);
                _listItems.Add(new List<Task>(_listItems.Cast<Task>()));

                _tasksList.OnItemsChanged();
                _tasksList.ScrollRect.verticalNormalizedPosition = 1;
                _tasksList.ScrollRect.enabled = false;
            }
        }


        private void SetEternalTasksCurrent(bool isChecked)
        {
            if (isChecked)
            {
                _dailyButton.IsChecked = false;
                _weeklyButton.IsChecked = false;

                TaskUtils.RefreshTasks(TaskTimeSpan.ETERNAL, _bonusesSetup);

                List<Task> tasks = new List<Task>(MafiaContext.DataHelper.Get<Task>().Where(task => TasksContainer.Get(task).TimeSpan == TaskTimeSpan.ETERNAL));
                tasks.Sort(SortTasks);

                // Permanent tasks get no summary row, so the list holds only Task items and
                // scrolling stays enabled.
                _listItems = new List<object>(tasks);

                _tasksList.OnItemsChanged();
                _tasksList.ScrollRect.verticalNormalizedPosition = 1;
                _tasksList.ScrollRect.enabled = true;
            }
        }


        public int GetItemsCount()
        {
            return _listItems.Count;
        }


        /// <summary>
        /// Row kinds are 0 for a task whose prize is not taken (ActiveTaskListItemView), 1 for a
        /// taken task (TaskListItemView) and 2 for the summary list.
        /// </summary>
        public int GetViewTypeNumber(int position)
        {
            Task task = _listItems[position] as Task;
            if (task != null)
            {
                return task.Taken ? 1 : 0;
            }

            return 2;
        }


        public void SetupView(int position, int type, GameObject itemObject)
		{
            switch (type)
            {
                // The handler is set before Setup so the collect button always has a target.
                case 0:
					ActiveTaskListItemView activeTaskListItemView = itemObject.GetComponent<ActiveTaskListItemView>();
                    activeTaskListItemView.SetGetHandler(OnPrizeGet);
                    activeTaskListItemView.Setup((Task) _listItems[position]);
                    break;
                case 1:
                    itemObject.GetComponent<TaskListItemView>().Setup((Task) _listItems[position]);
                    break;
                case 2:
                    // The task list is rebuilt from the current items rather than read from the
                    // stored List<Task>. First needs at least one task, and the time span and
                    // chest come from it: week gives platinum, day gives gold, anything else
                    // bronze.
                    List<Task> tasks = _listItems.Where(o => o is Task).Cast<Task>().ToList();
                    TaskTimeSpan timeSpan = TasksContainer.Get(tasks.First()).TimeSpan;
                    ChestType chestType = timeSpan == TaskTimeSpan.WEEK ? ChestType.PLATINUM : timeSpan == TaskTimeSpan.DAY ? ChestType.GOLD : ChestType.BRONZE;

                    AllTasksCompleteListItemView allTasksCompleteListItemView = itemObject.GetComponent<AllTasksCompleteListItemView>();
                    allTasksCompleteListItemView.SetPrizeCollectHandler(OnAllPrizesCollected);
                    allTasksCompleteListItemView.SetCountdownFinishHandler(OnCountdownFinished);
                    allTasksCompleteListItemView.Setup(timeSpan, tasks, chestType, TaskUtils.GetTimeSpanStartTime(timeSpan));
                    break;
            }
        }


        /// <summary>
        /// The row has already marked the task taken, so refreshing its position switches it to
        /// view type 1; the list isn't re-sorted until a tab is rebuilt.
        /// </summary>
        private void OnPrizeGet(Task task)
		{
            _tasksList.OnItemChanged(_listItems.IndexOf(task));
        }


        /// <summary>
        /// Stores the set as taken for this span, then checks the permanent tab, whose handler
        /// rebuilds the list and unchecks the daily and weekly buttons.
        /// </summary>
        private void OnAllPrizesCollected(TaskTimeSpan timeSpan, List<Task> tasks)
        {
            TaskUtils.SetAllPrizesTaken(timeSpan, true);
            _eternalButton.IsChecked = true;
        }


        private void OnCountdownFinished(TaskTimeSpan timeSpan, List<Task> tasks)
        {
        }


        /// <summary>
        /// Orders untaken tasks before taken ones, completed before uncompleted within each group,
        /// then by ascending Id, giving untaken-completed, untaken-uncompleted, taken-completed,
        /// taken-uncompleted.
        /// </summary>
        private int SortTasks(Task x, Task y)
		{
            if (!x.Taken && y.Taken)
            {
                return -1;
            }
            if (x.Taken && !y.Taken)
            {
                return 1;
			}

            if (!x.Completed && y.Completed)
			{
                return 1;
            }
            if (x.Completed && !y.Completed)
            {
                return -1;
            }
           
            return x.Id - y.Id;
		}
    }
}
