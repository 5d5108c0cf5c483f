/*
 * Shows a reward dialog. Setup fills the title and button texts and hands the prize to the prizes
 * view. The collect button runs the view's collect step and then the caller's callback. Hide
 * closes the dialog and broadcasts a diamonds update when the prize's premium purchase type is
 * worth any diamonds. Setup must run before Hide, because Hide reads the stored prize.
 */
using System;
using Mafia.App.Gameplay.Model;
using Mafia.App.PremShop;
using Mafia.Library;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Prizes
{
    public class GetPrizeDialog : Dialog
    {
        [SerializeField] private LocalizedText _titleText;
        [SerializeField] private LocalizedText _buttonText;
        [SerializeField] private Button _collectButton;
        [SerializeField] private PrizesView _prizesView;

        private PrizeItem _prizeItem;
        private Action _onCollect;

        protected override void Start()
        {
            base.Start();
            // The listener is registered once here and the handler reads the fields only at click
            // time, so Setup may run before or after Start.
            _collectButton.onClick.AddListener(CollectPrize);
        }

        public override void Hide()
        {
            base.Hide();
            long diamondsToAdd = PremPurchaseUtils.GetDiamondsCount(_prizeItem.PremPurchaseType);
            if (diamondsToAdd > 0)
            {
                Messenger.Broadcast(
                    MessageKeys.DIAMONDS_UPDATED,
                    new Bundle()
                        .Set(MessageKeys.DIAMONDS_UPDATED_VALUE, PlayerState.GetDiamondsCount())
                        .Set(MessageKeys.DIAMONDS_CHANGE_VALUE, diamondsToAdd)
                        .Set(MessageKeys.VALUE_UPDATE_DELAY, 0.0f)
                );
            }
        }

        public void Setup(string titleKey, string buttonKey, PrizeItem prizeItem, Action onCollect)
        {
            _onCollect = onCollect;
            _prizeItem = prizeItem;
            _titleText.SetText(titleKey);
            _buttonText.SetText(buttonKey);
            _prizesView.Setup(prizeItem, Hide);
        }

        public void CollectPrize()
        {
            _prizesView.CollectPrize();
            // Runs after the view's collect step; a null callback is skipped.
            _onCollect?.Invoke();
        }
    }
}
