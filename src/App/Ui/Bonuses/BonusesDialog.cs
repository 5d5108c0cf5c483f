/*
 * Lists the player's available bonuses, grouped and counted, and hands the chosen one to a
 * BonusesController. Start loads and groups the bonuses from the data helper, switches between the
 * empty view and the list, and only then registers itself as the list adapter. The ListView then
 * asks for the row count and has each row filled through SetupView. Setup must supply the
 * controller before a row is clicked, because OnBonusClicked passes the choice straight to it and
 * closes the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.Library.Collections;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Bonuses
{
    public class BonusesDialog : Dialog, ListView.IListAdapter
    {
        [SerializeField]
        private GameObject _emptyView;
        [SerializeField]
        private Button _shopButton;
        [SerializeField]
        private GameObject _listParent;
        [SerializeField]
        private ListView _listView;

        /// <summary>
        /// Each entry pairs a representative bonus with how many available bonuses match it.
        /// </summary>
        private List<MutableTuple<Bonus, long>> _groupedBonuses = new List<MutableTuple<Bonus, long>>();
        private BonusesController _bonusesController;

        void Awake()
        {
            // Opens the shop through the scene's dialog container and closes this dialog.
            _shopButton.onClick.AddListener(() =>
            {
                var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                dialogsContainer.ShowShopDialog();
                Hide();
            });
        }

        protected override void Start()
        {
            base.Start();

            // The order matters: UpdateCount and the adapter both read the grouped list, so it
            // must be filled first.
            LoadBonuses();

            UpdateCount();

            _listView.SetAdapter(this);
        }

        public void Setup(BonusesController bonusesController)
        {
            _bonusesController = bonusesController;
        }

        /// <summary>
        /// Rebuilds the grouping from scratch on every call, so repeated loads never double-count.
        /// </summary>
        private void LoadBonuses()
        {
            var bonuses = MafiaContext.DataHelper.GetAvailableBonuses();

            _groupedBonuses.Clear();

            foreach (var bonus in bonuses)
            {
                // Two bonuses fall into one group when duration, capacity ratio, speed ratio and
                // place type all match. The first bonus seen stays as the group's representative.
                var groupIndex = _groupedBonuses.FindIndex
                (
                    (MutableTuple<Bonus, long> b) =>
                        b.Item1.Duration == bonus.Duration &&
                        b.Item1.CapacityRatio == bonus.CapacityRatio &&
                        b.Item1.SpeedRatio == bonus.SpeedRatio &&
                        b.Item1.PlaceType == bonus.PlaceType
                );

                if (groupIndex >= 0)
                {
                    _groupedBonuses[groupIndex].Item2 += 1;
                }
                else
                {
                    _groupedBonuses.Add(new MutableTuple<Bonus, long>(bonus, 1));
                }
            }

            // Sorts by the product of capacity and speed ratio, largest first. A bonus at 2 × 1.5
            // = 3 comes before one at 2 × 1 = 2. OrderBy is stable, so tied groups keep the order
            // in which they were first seen.
            _groupedBonuses = _groupedBonuses.OrderBy((MutableTuple<Bonus, long> tuple) => -tuple.Item1.CapacityRatio * tuple.Item1.SpeedRatio).ToList();
        }

        /// <summary>
        /// With no groups, the list is hidden and the empty view is shown.
        /// </summary>
        private void UpdateCount()
        {
            if (_groupedBonuses.Count > 0)
            {
                _emptyView.SetActive(false);
                _listParent.SetActive(true);
            }
            else
            {
                _emptyView.SetActive(true);
                _listParent.SetActive(false);
            }
        }

        public int GetItemsCount()
        {
            return _groupedBonuses.Count;
        }

        public void SetupView(int i, GameObject itemObject)
        {
            itemObject.GetComponent<BonusListItemView>().Setup(_groupedBonuses[i].Item1, _groupedBonuses[i].Item2, OnBonusClicked );
        }

        /// <summary>
        /// Marks the bonus as waiting in the controller, then closes the dialog.
        /// </summary>
        private void OnBonusClicked(Bonus bonus)
        {
            _bonusesController.SetWaitingBonus(bonus);
            Hide();
        }
    }
}
