/*
 * Summary row at the end of a daily or weekly task list. It offers one chest for the whole set,
 * shows progress and points averaged over the tasks, dims itself once the set's prize is taken,
 * and counts down to the end of the period. The owning dialog sets both handlers before calling
 * Setup and reacts when the chest is collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Mafia.App.Chests;
using Mafia.App.Ui.Prizes;

using Mafia.Library.View;

namespace Mafia.App.Tasks.View
{
    public class AllTasksCompleteListItemView : MonoBehaviour
    {
        [SerializeField]
        private PrizesView _prizesView;

        [SerializeField]
        private TaskPoints _points;

        [SerializeField]
        private ResizeProgressBar _progressBar;

        [SerializeField]
        private Button _getButton;

        [SerializeField]
        private CountdownTimer _timer;


        private TaskTimeSpan _timeSpan;
        private List<Task> _tasks;
        private List<TaskSetup> _taskSetups;
        private PrizeItem _prize;
        private Action<TaskTimeSpan, List<Task>> _onPrizeCollected;
        private Action<TaskTimeSpan, List<Task>> _onCountdownFinished;

        private void Awake()
        {
            _getButton.onClick.AddListener(OnGetClicked);
        }


		public virtual void Setup(TaskTimeSpan timeSpan, List<Task> tasks, ChestType chestType, long startTime)
        {
            _timeSpan = timeSpan;
            _tasks    = tasks;
            _taskSetups = TasksContainer.Get(tasks).ToList();

            _prize = new PrizeItem();
            // The prize is exactly one chest of the given type; any other ChestType leaves the
            // prize empty.
            switch (chestType)
            {
                case ChestType.BRONZE: _prize.BronzeChestsCount = 1; break;
                case ChestType.GOLD:   _prize.GoldChestsCount = 1; break;
                case ChestType.PLATINUM:   _prize.PlatinumChestsCount = 1; break;
            }
            _prizesView.Setup(_prize, OnAllPrizeMovesCompleted);

            // Each task adds its completion ratio, capped at 1, divided by the task count, so
            // overshooting one task cannot make up for another: ratios 1, 0.5 and 2 give (1 + 0.5
            // + 1) / 3 ≈ 0.83, which leaves the button hidden.
            double progress = 0;
            int pointsCount = 0;
            for (int i = 0; i < tasks.Count; i++)
            {
                TaskSetup setup = _taskSetups[i];
                progress += Math.Min(tasks[i].Value / setup.CompleteValue, 1) / _tasks.Count;
                pointsCount += setup.PointsCount;
            }

            _progressBar.SetProgress((float) progress);
            // This is an integer average of the tasks' points, rounded down: tasks worth 3, 4 and
            // 4 points show 3.
            _points.SetCount(pointsCount / _tasks.Count);
            // A taken set offers no second collect.
            _getButton.gameObject.SetActive(progress >= 1 && !TaskUtils.IsAllPrizesTaken(timeSpan));

            // Every Image and TextMeshPro text under this row, nested ones included, gets alpha
            // 0.375 when the set's prizes are already taken and full opacity otherwise, so a
            // reused row never keeps an old fade.
            bool isAllPrizesTaken = TaskUtils.IsAllPrizesTaken(timeSpan);
            Image[] images = GetComponentsInChildren<Image>();
            foreach (Image img in images)
            {
                Color color = img.color;
                color.a = isAllPrizesTaken ? 0.375f : 1;
                img.color = color;
            }
            TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
            foreach (TextMeshProUGUI txt in texts)
            {
                Color color = txt.color;
                color.a = isAllPrizesTaken ? 0.375f : 1;
                txt.color = color;
            }

            // Daily rows count down one day of ticks from startTime; every other time span counts
            // seven days.
            _timer.StartCountdown(startTime, timeSpan == TaskTimeSpan.DAY ? TimeSpan.TicksPerDay : TimeSpan.TicksPerDay * 7);
        }


        public void SetPrizeCollectHandler(Action<TaskTimeSpan, List<Task>> onPrizeCollected)
        {
            _onPrizeCollected = onPrizeCollected;
        }


        public void SetCountdownFinishHandler(Action<TaskTimeSpan, List<Task>> onCountdownFinished)
        {
            _onCountdownFinished = onCountdownFinished;
        }


        /// <summary>
        /// The chest animation starts first, then the handler records the set's prize as taken.
        /// </summary>
        private void OnGetClicked()
        {
            _prizesView.CollectPrize();

            _onPrizeCollected(_timeSpan, _tasks);
        }


        /// <summary>
        /// PrizesView calls this when its prize animations finish; it is empty here so subclasses
        /// can react.
        /// </summary>
        protected virtual void OnAllPrizeMovesCompleted()
		{
		}
    }
}
