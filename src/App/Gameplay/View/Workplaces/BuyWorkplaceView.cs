/*
 * Shows the offer to buy the next floor, with a money price and a diamond price. The price text
 * turns red for a currency the player can't afford, and the lock sprite opens when either currency
 * is enough. The owner supplies the two purchase handlers through the setters and the prices
 * through SetPrices. Balance messages re-run the check while the object is enabled. A swipe on the
 * button re-reads the balance, then runs the matching handler or opens a shortfall dialog.
 */
using System;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.Library;
using TMPro;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces
{
    public class BuyWorkplaceView : MonoBehaviour
    {
        [SerializeField] private SwipeOptionButton _buyWorkplaceButton;
        [SerializeField] private TextMeshPro _moneyPriceText;
        [SerializeField] private TextMeshPro _diamondsPriceText;
        [SerializeField] private SpriteRenderer _lockImage;
        [SerializeField] private Sprite _openSprite, _closedSprite;
        
        private double _moneyPrice;
        private long _diamondsPrice;

        private Action _onBuyForMoneyClicked;
        private Action _onBuyForDiamondsClicked;
        /// <summary>
        /// Filled in Awake from the texts' inspector colors, so a price that was shown red can
        /// return to its normal color.
        /// </summary>
        private Color _diamondsColor, _moneyColor;
        
        private void Awake()
        {
            _diamondsColor = _diamondsPriceText.color;
            _moneyColor = _moneyPriceText.color;
            // Setup takes left, right, middle: a left swipe and the middle option both go to the
            // money path, and a right swipe goes to the diamond path.
            _buyWorkplaceButton.Setup(ShowBuyWorkplaceDialog, ShowBuyWorkplaceForDiamondsDialog, ShowBuyWorkplaceDialog);
        }

        public void SetBuyClickForMoneyHandler(Action onBuyForMoneyClicked)
        {
            _onBuyForMoneyClicked = onBuyForMoneyClicked;
        }
        
        private void OnEnable()
        {
            // CheckPrice takes no bundle; it re-reads both balances itself, so either message
            // refreshes both prices.
            Messenger.AddListener(MessageKeys.MONEY_UPDATED, CheckPrice);
            Messenger.AddListener(MessageKeys.DIAMONDS_UPDATED, CheckPrice);
        }
        
        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.MONEY_UPDATED, CheckPrice);
            Messenger.RemoveListener(MessageKeys.DIAMONDS_UPDATED, CheckPrice);
        }

        private void CheckPrice()
        {
            var money = PlayerState.GetMoneyCount();
            var diamonds = PlayerState.GetDiamondsCount();
            // The >= test means a balance equal to the price counts as affordable; money 100
            // against price 150 turns the text red.
            _moneyPriceText.color = money >= _moneyPrice ? _moneyColor : Color.red;
            _diamondsPriceText.color = diamonds >= _diamondsPrice ? _diamondsColor : Color.red;
            // The lock opens if either currency covers its price and closes only when both fall
            // short.
            if (money >= _moneyPrice || diamonds >= _diamondsPrice)
            {
                _lockImage.sprite = _openSprite;
            }
            else
            {
                _lockImage.sprite = _closedSprite;
            }
        }

        public void SetBuyClickForDiamondsHandler(Action onBuyForDiamondsClicked)
        {
            _onBuyForDiamondsClicked = onBuyForDiamondsClicked;
        }

        public void SetPrices(double moneyPrice, long diamondsPrice)
        {
            _moneyPrice = moneyPrice;
            _diamondsPrice = diamondsPrice;
            _moneyPriceText.text = LargeNumber.ToString(moneyPrice);
            _diamondsPriceText.text = LargeNumber.ToString(diamondsPrice);
            // Runs at once so the colors and the lock match the new prices without waiting for a
            // balance message.
            CheckPrice();
        }

        private void ShowBuyWorkplaceDialog()
        {
            // Re-checks the live balance at swipe time rather than trusting the current text
            // color.
            if (PlayerState.GetMoneyCount() >= _moneyPrice)
            {
                _onBuyForMoneyClicked();
            }
            else
            {
                var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                // The dialog's callback opens the premium shop; the diamond path passes a
                // different argument.
                dialogsContainer.ShowNoMoneyDialog("no_money_title", "no_money_message", () =>  dialogsContainer.ShowPremShopDialog(0.32f));
            }

        }

        private void ShowBuyWorkplaceForDiamondsDialog()
        {
            if (PlayerState.GetDiamondsCount() >= _diamondsPrice)
            {
                _onBuyForDiamondsClicked();
            }
            else
            {
                var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                dialogsContainer.ShowNoMoneyDialog("no_diamonds_title", "no_diamonds_message", () =>  dialogsContainer.ShowPremShopDialog(0.738f));
            }

        }
        
    }
}
