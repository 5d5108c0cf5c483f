/*
 * Row for a task whose prize is not yet taken. On top of the base setup it shows the task's
 * points, a progress bar and a collect button. On collect it animates the prize, marks the task
 * taken, stores it and reports back to the owning list.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Mafia.App.Common;
using Mafia.Library.View;

namespace Mafia.App.Tasks.View
{
    public class ActiveTaskListItemView : TaskListItemView
    {
        [SerializeField]
        private TaskPoints _points;
        [SerializeField]
        private ResizeProgressBar _progressBar;
        [SerializeField]
        private Button _getButton;
        private Action<Task> _onGetClicked;


        private void Awake()
        {
            _getButton.onClick.AddListener(OnGetClicked);
        }

		public override void Setup(Task task)
		{
            base.Setup(task);

            _points.SetCount(_taskSetup.PointsCount);

            float progress = (float) (_task.Value / _taskSetup.CompleteValue);
            _progressBar.SetProgress(progress);

            // The collect button appears only once progress reaches 1, that is, when the task
            // value meets the setup's complete value.
            _getButton.gameObject.SetActive(progress >= 1);
		}


		public void SetGetHandler(Action<Task> onGetClicked)
        {
            _onGetClicked = onGetClicked;
        }


        private void OnGetClicked()
        {
            _prizesView.CollectPrize();

            _task.Taken = true;
            MafiaContext.DataHelper.Set(_task);

            // SetGetHandler must have been called before a click, since the handler is invoked
            // without a null check.
            _onGetClicked.Invoke(_task);
        }
    }
}
