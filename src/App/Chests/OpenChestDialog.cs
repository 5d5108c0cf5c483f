/*
 * Opens a chest of a chosen type by rolling a reward for each item slot and crediting all of them
 * to the player at once. Each reward is also handed to the OpenChestView for that chest type,
 * which animates it. OpenChest picks that view and stores it in _activeChestView; the skip button
 * and Hide both call it, so OpenChest must run before either. The view's completion handler swaps
 * the skip button for the take button. Taking calls Hide, which broadcasts the money and diamond
 * changes and flies the items to their targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.Library;
using Mafia.Library.Collections;
using Mafia.Library.Dialogs;
using Mafia.Library.Utils;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = System.Random;

namespace Mafia.App.Chests
{
    public class OpenChestDialog : Dialog
    {
        [SerializeField] private LocalizedText _titleText;
        [SerializeField] private Button _skipButton;
        [SerializeField] private Button _takeButton;
        [SerializeField] private OpenChestView _bronzeChestView;
        [SerializeField] private OpenChestView _goldChestView;
        [SerializeField] private OpenChestView _platinumChestView;
        [SerializeField] private ChestsSetup _chestsSetup;
        [SerializeField] private BonusesSetup _bonusesSetup;
        [SerializeField] private LocationDataContainer _locationDataContainer;

        private double _chestMoney;
        private long _chestDiamonds;
        private OpenChestView _activeChestView;
        /// <summary>
        /// Rewards that OpenChest adds up and then writes out; the two numeric totals are also read
        /// by Hide for the broadcasts.
        /// </summary>
        private List<Bonus> _chestBonuses = new List<Bonus>();
        private List<BonusSetData> _chestBonusSets = new List<BonusSetData>();

        protected override void Start()
        {
            base.Start();

            // Skip completes every running item animation in the active view, which in turn
            // triggers the completion handler.
            _skipButton.onClick.AddListener(() => _activeChestView.Skip());
            _takeButton.onClick.AddListener(Hide);
            // All three views share one handler, which ignores the chest type it is passed.
            _bronzeChestView.SetMovesCompletedHandler(type => OnAllMovesCompleted());
            _goldChestView.SetMovesCompletedHandler(type => OnAllMovesCompleted());
            _platinumChestView.SetMovesCompletedHandler(type => OnAllMovesCompleted());
        }

        public override void Hide()
        {
            // The update broadcasts are sent only while the dialog is visible, but the sound and
            // the item flight below always run.
            if (Visible)
            {
                if (_chestMoney > 0)
                {
                    // Sends the new total from PlayerState together with the change from this
                    // chest, with no delay.
                    Messenger.Broadcast(MessageKeys.MONEY_UPDATED, new Bundle()
                        .Set(MessageKeys.MONEY_UPDATED_VALUE, PlayerState.GetMoneyCount())
                        .Set(MessageKeys.MONEY_CHANGE_VALUE, _chestMoney)
                        .Set(MessageKeys.VALUE_UPDATE_DELAY, 0f));
                }

                if (_chestDiamonds > 0)
                {
                    Messenger.Broadcast(MessageKeys.DIAMONDS_UPDATED, new Bundle()
                        .Set(MessageKeys.DIAMONDS_UPDATED_VALUE, PlayerState.GetDiamondsCount())
                        .Set(MessageKeys.DIAMONDS_CHANGE_VALUE, _chestDiamonds)
                        .Set(MessageKeys.VALUE_UPDATE_DELAY, 0f));
                }
            }
            
            // Range(0, 2) on integers returns 0 or 1, so each sound plays with even odds.
            Library.Common.Context.SoundPlayer.PlaySound(UnityEngine.Random.Range(0, 2) == 1 ? "take_present_1" : "take_present_2", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
            _activeChestView.MoveItems();
            
            base.Hide();
        }

        public void OpenChest(ChestType chestType)
        {
            AchievementsUtils.OnChestOpen();
            switch (chestType)
            {
                case ChestType.BRONZE:
                    _titleText.SetText("ChestsOpenDialog_bronze_chest_title");
                    break;
                case ChestType.GOLD:
                    _titleText.SetText("ChestsOpenDialog_gold_chest_title");
                    break;
                case ChestType.PLATINUM:
                    _titleText.SetText("ChestsOpenDialog_platinum_chest_title");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(chestType), chestType, null);
            }

            // Only skip is offered until the view reports that every item has reached its slot.
            _skipButton.gameObject.SetActive(true);
            _takeButton.gameObject.SetActive(false);
            
            switch (chestType)
            {
                case ChestType.BRONZE:
                    _activeChestView = _bronzeChestView;
                    _bronzeChestView.gameObject.SetActive(true);
                    _goldChestView.gameObject.SetActive(false);
                    _platinumChestView.gameObject.SetActive(false);
                    break;
                case ChestType.GOLD:
                    _activeChestView = _goldChestView;
                    _bronzeChestView.gameObject.SetActive(false);
                    _goldChestView.gameObject.SetActive(true);
                    _platinumChestView.gameObject.SetActive(false);
                    break;
                case ChestType.PLATINUM:
                    _activeChestView = _platinumChestView;
                    _bronzeChestView.gameObject.SetActive(false);
                    _goldChestView.gameObject.SetActive(false);
                    _platinumChestView.gameObject.SetActive(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(chestType), chestType, null);
            }

            Chest chest = _chestsSetup.Get(chestType);
            // Each roll is checked against cumulative thresholds. For example, with money 0.5,
            // diamonds 0.3 and bonus 0.1, a roll of 0.6 gives diamonds (above 0.5, up to 0.8). A
            // roll of 0.95 gives a bonus set.
            for (int i = 0; i < chest.ItemsCount; ++i)
            {
                float chance = UnityEngine.Random.Range(0f, 1f);
                if (chance <= chest.MoneyChance)
                {
                    // The amount is MathA.Random between the chest's minimum and maximum minute
                    // values, multiplied by GameBalance.GetDiamondPrice for the location data.
                    double count = MathA.Random(chest.MinMoneyTimeMinutes, chest.MaxMoneyTimeMinutes) * GameBalance.GetDiamondPrice(_locationDataContainer);
                    _activeChestView.ShowMoneyMove(count, i);
                    _chestMoney += count;
                }
                else if (chance <= chest.MoneyChance + chest.DiamondsChance)
                {
                    long count = MathA.Random(chest.MinDiamonds, chest.MaxDiamonds);
                    _activeChestView.ShowDiamondsMove(count, i);
                    _chestDiamonds += count;
                }
                else if (chance <= chest.MoneyChance + chest.DiamondsChance + chest.BonusChance)
                {
                    var bonus = new Bonus(_bonusesSetup.BonusesData.Random());
                    _activeChestView.ShowBonusMove(bonus, i);
                    _chestBonuses.Add(bonus);
                }
                else
                {
                    // The bonus-set branch always uses the first entry of BonusesSetData.
                    BonusSetData bonusSetData = _bonusesSetup.BonusesSetData[0];
                    _activeChestView.ShowBonusSetMove(bonusSetData, i);

                    _chestBonusSets.Add(bonusSetData);
                }
            }
            
            // Currency is credited after the loop, in one call per type, using the accumulated
            // totals.
            PlayerState.AppendMoneyCount(_chestMoney, -1);
            PlayerState.AppendDiamondsCount(_chestDiamonds, -1);

            foreach (Bonus bonus in _chestBonuses)
            {
                MafiaContext.DataHelper.Set(bonus);
            }
            
            // Each bonus set expands into three items, and each item adds Quantity copies of the
            // bonus at index BonusNumber. For example, quantities of 2, 1 and 0 store three
            // bonuses.
            foreach (var bonusSetData in _chestBonusSets)
            {
                for (int k = 0; k < bonusSetData.BonusSetItem1.Quantity; ++k)
                {
                    MafiaContext.DataHelper.Set(new Bonus(_bonusesSetup.BonusesData[bonusSetData.BonusSetItem1.BonusNumber]));
                }
                for (int k = 0; k < bonusSetData.BonusSetItem2.Quantity; ++k)
                {
                    MafiaContext.DataHelper.Set(new Bonus(_bonusesSetup.BonusesData[bonusSetData.BonusSetItem2.BonusNumber]));
                }
                for (int k = 0; k < bonusSetData.BonusSetItem3.Quantity; ++k)
                {
                    MafiaContext.DataHelper.Set(new Bonus(_bonusesSetup.BonusesData[bonusSetData.BonusSetItem3.BonusNumber]));
                }
            }
            
            // Uses up the opened chest by adding -1 to that chest type's count.
            ChestUtils.AddChests(chestType, -1);
            Messenger.Broadcast("MessageKeys_chest_opened");
        }

        /// <summary>
        /// Runs when the active view reports that its last item has arrived, so the player can now
        /// take the rewards.
        /// </summary>
        private void OnAllMovesCompleted()
        {
            _skipButton.gameObject.SetActive(false);
            _takeButton.gameObject.SetActive(true);
        }
    }
}
