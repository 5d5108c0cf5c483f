/*
 * Base row for one task, also used as is for tasks whose prize is taken. It resolves the task's
 * setup, shows its icon and localized description, and builds a single-kind prize for a
 * PrizesView. Subclasses extend Setup and may override the hook that runs when the prize
 * animations finish.
 */
using UnityEngine;
using UnityEngine.UI;
using Mafia.App.Chests;
using Mafia.App.Common;
using Mafia.App.Ui.Prizes;
using Mafia.Library.View;

namespace Mafia.App.Tasks.View
{
    public class TaskListItemView : MonoBehaviour
    {
        [SerializeField]
        protected Image _iconImage;
        [SerializeField]
        protected LocalizedText _descriptionText;
        [SerializeField]
        protected PrizesView _prizesView;

        [SerializeField]
        protected TaskIconsContainer _iconsContainer;


        protected Task _task;
        protected PrizeItem _prize;
        protected TaskSetup _taskSetup;


        public virtual void Setup(Task task)
        {
            Debug.Log(task);

            _task = task;
            _taskSetup     = TasksContainer.Get(task);
            _iconImage.sprite = _iconsContainer.GetIcon(_taskSetup);
            _descriptionText.SetText(_taskSetup.DescriptionKey);

            // Only the first positive reward kind is shown, checked in this order: diamonds, money
            // minutes, bonuses, chests. A task with 5 diamonds and 2 chests shows only the
            // diamonds, and a task with none of them shows an empty prize.
            _prize = new PrizeItem();
            if (_task.DiamondsCount > 0)
            {
                _prize.DiamondsCount = task.DiamondsCount;
            }
            else if (_task.MoneyCountMinutes > 0)
            {
                _prize.MoneyCountMinutes = task.MoneyCountMinutes;
            }
            else if (_task.BonusCount > 0)
            {
                // A bonus prize carries the task's single bonus number along with its count.
                _prize.BonusNumbers = new int[] { _task.BonusNumber };
                _prize.BonusesCount = task.BonusCount;
            }
            else if (_task.ChestCount > 0)
            {
                switch (_task.ChestType)
                {
                    case ChestType.BRONZE:   _prize.BronzeChestsCount   = _task.ChestCount; break;
                    case ChestType.GOLD:     _prize.GoldChestsCount     = _task.ChestCount; break;
                    case ChestType.PLATINUM: _prize.PlatinumChestsCount = _task.ChestCount; break;
                }
            }

            _prizesView.Setup(_prize, OnAllPrizeMovesCompleted);
        }


        protected virtual void OnAllPrizeMovesCompleted()
		{
		}
    }
}
