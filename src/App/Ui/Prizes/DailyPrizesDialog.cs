/*
 * Shows the daily prize calendar and lets the player collect today's prize. Start loads the prizes
 * from the setup asset and repairs the stored times before reading the streak day and whether a
 * prize is due. It enables the collect button only when a prize with that day exists, then binds
 * the list, which picks a row type for each prize and fills it. Collecting opens a prize dialog,
 * records the collect through DailyPrizeUtils when that dialog calls back, and broadcasts the
 * collected item.
 */
using System;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.Library;
using Mafia.Library.Dialogs;
using System.Collections.Generic;
using System.Linq;
using Mafia.Library.View;
using UnityEngine.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Prizes
{
    public class DailyPrizesDialog : Dialog, TypedListView.IListAdapter
    {
        [SerializeField]
        private Button _collectButton;
        [SerializeField]
        private GameObject _parentTransform;
        [SerializeField]
        private TypedListView _listView;
        [FormerlySerializedAs("_prizesSetup")]
        [SerializeField]
        private DailyPrizesSetup _dailyPrizesSetup;

        private List<DailyPrizeItem> _prizes;
        private long _prizeDay;
        private DailyPrizeItem _actualItem;

        protected override void Start()
        {
            base.Start();

            // The listener is added in Start, so it is attached once for each time the dialog
            // starts.
            _collectButton.onClick.AddListener(CollectPrize);

            _prizes = _dailyPrizesSetup.GetPrizeItems().ToList();

            // Must come before GetPrizeDay and HasPrize, since it may reset the streak and the
            // last collect time those read.
            DailyPrizeUtils.UpdatePrizeTimes();
            // The streak wraps around the list; with 7 prizes, streak day 8 gives 1 and day 7 gives 7.
            _prizeDay = (DailyPrizeUtils.GetPrizeDay() - 1) % _prizes.Count + 1;
            // With no prize due, or no item whose Day matches, _actualItem stays null and the
            // button stays disabled.
            _actualItem = DailyPrizeUtils.HasPrize() ? _prizes.FirstOrDefault(item => item.Day == _prizeDay) : null;
            _collectButton.interactable = _actualItem != null;

            _listView.SetAdapter(this);
        }

        private void CollectPrize()
        {
            var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();

            // The collect is recorded only inside the callback, which the prize dialog invokes.
            // This dialog hides right away either way.
            dialogsContainer.ShowGetPrizeDialog(
                "GetDailyPrizeDialog_title",
                "ok",
                _actualItem,
                () =>
                {
                    DailyPrizeUtils.OnPrizeCollected();
                    // Sends the collected item under the prize value key so that listeners can
                    // grant it.
                    Messenger.Broadcast("MessageKeys_daily_prize_collected", new Bundle().Set("MessageKeys_daily_prize_value", _actualItem));
                }
            );
            
            Hide();
        }

        public int GetItemsCount()
        {
            return _prizes.Count;
        }

        /// <summary>
        /// Maps each prize type to the row prefab index that TypedListView uses. Any other type
        /// throws.
        /// </summary>
        public int GetViewTypeNumber(int position)
        {
            switch (_prizes[position].GetType())
            {
                case PrizeType.DIAMONDS:
                    return 0;
                case PrizeType.BONUS:
                    return 1;
                case PrizeType.PREM:
                    return 2;
                case PrizeType.PACK:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void SetupView(int position, int type, GameObject itemObject)
        {
            // Days before the current streak day are drawn as taken. If the streak day is 4 and
            // today's prize is already taken, days 1 to 3 are grayed and no row is framed, because
            // _actualItem is null.
            itemObject.GetComponent<DailyPrizeListItemView>().Setup
            (
                _prizes[position],
                _prizes[position].Day < _prizeDay,
                _prizes[position] == _actualItem
            );
        }
    }
}
