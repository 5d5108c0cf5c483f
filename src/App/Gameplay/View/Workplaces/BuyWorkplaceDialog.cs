/*
 * Confirmation dialog for buying a workplace with either money or diamonds. Callers chain
 * SetPreview before SetTitle, because SetTitle reads the preview setup, and they must set the buy
 * handler before any click. SetData prices the workplace and shows only the matching buy button.
 * While the dialog is enabled, money broadcasts keep the affordability flag and price colour
 * current. An unaffordable click hides this dialog and opens a no-money dialog that leads to the
 * premium shop.
 */
using Mafia.Library;
using Mafia.Library.Dialogs;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Ui;
using Mafia.Library.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Gameplay.View.Workplaces
{
    public class BuyWorkplaceDialog : Dialog
    {
        /// <summary>
        /// Receives the skin number chosen in SetPreview.
        /// </summary>
        public delegate void BuyClickHandler(int skinNumber);

        [SerializeField] private LocalizedText _titleText;
        [SerializeField] private TextMeshProUGUI _priceText;
        [SerializeField] private TextMeshProUGUI _priceDiamondsText;
        [SerializeField] private Button _buyButton;
        [SerializeField] private Button _buyForDiamondsButton;
        [SerializeField] private Image _previewImage;
        
        private long _number;
        private WorkplaceSetup _workplaceSetup;
        private BuyClickHandler _onBuyClicked;
        /// <summary>
        /// Price in whichever currency SetData chose; it is compared against either money or
        /// diamonds.
        /// </summary>
        private double _price;
        private int _skinNumber;
        private WorkplacesPreviewSetup _workplacesPreviewSetup;
        private Color _startColor;
        private bool _enoughMoney;
        private bool _enoughDiamonds;

        private void Awake()
        {
            // Original text colour, restored when the player can afford the price again.
            _startColor = _priceText.color;
            
            _buyButton.onClick.AddListener(OnPositiveClicked);
            _buyForDiamondsButton.onClick.AddListener(OnPositiveClickedDiamonds);
        }

        private void OnPositiveClicked()
        {
            // _enoughMoney is set by UpdateMoney, both from SetData and from money updates.
            if (_enoughMoney)
            {
                // The handler must have been set through SetBuyClickHandler before this click.
                _onBuyClicked(_skinNumber);
                Hide();
            }
            else
            {
                Hide();
                var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                dialogsContainer.ShowNoMoneyDialog("no_money_title", "no_money_message", () => dialogsContainer.ShowPremShopDialog(0.32f));
            }
        }
        
        private void OnPositiveClickedDiamonds()
        {
            if (_enoughDiamonds)
            {
                _onBuyClicked(_skinNumber);
                Hide();
            }
            else
            {
                Hide();
                var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                dialogsContainer.ShowNoMoneyDialog("no_diamonds_title", "no_diamonds_message", () => dialogsContainer.ShowPremShopDialog(0.738f));
            }
        }

        public BuyWorkplaceDialog SetTitle(string textKey)
        {
            // The text key comes from the preview setup, so SetPreview must run first; the
            // workplace number is the format argument.
            _titleText.SetText(_workplacesPreviewSetup.PreviewTitle + "_title", _number);
            return this;
        }

        public BuyWorkplaceDialog SetPreview(WorkplacesPreviewSetup workplacesPreviewSetup, int skinNumber)
        {
            _skinNumber = skinNumber;
            _workplacesPreviewSetup = workplacesPreviewSetup;
            // skinNumber indexes WorkplacesPreview directly, so it must be within that list's
            // range.
            var sprite = _workplacesPreviewSetup.WorkplacesPreview[skinNumber].PreviewSkin;
            
            _previewImage.sprite = sprite;
            _previewImage.SetNativeSize();
            return this;
        }

        public BuyWorkplaceDialog SetData(WorkplaceSetup workplaceSetup, long number, bool forDiamonds)
        {
            _workplaceSetup = workplaceSetup;
            _number = number;
            
            // Only one buy button is visible: the one for the currency being priced.
            if (forDiamonds)
            {
                _price = GameBalance.GetWorkplacePriceDiamonds(workplaceSetup, number);
                _buyForDiamondsButton.gameObject.SetActive(true);
                _buyButton.gameObject.SetActive(false);
                _priceDiamondsText.SetText(LargeNumber.ToString(_price));
                // Diamonds are checked once here and have no live listener, so this flag reflects
                // the balance at SetData time.
                UpdateDiamonds(PlayerState.GetDiamondsCount());
            }
            else
            {
                _price = GameBalance.GetWorkplacePrice(_workplaceSetup, _number);
                _buyForDiamondsButton.gameObject.SetActive(false);
                _buyButton.gameObject.SetActive(true);
                _priceText.SetText(LargeNumber.ToString(_price));
                UpdateMoney(PlayerState.GetMoneyCount());
            }
            
            return this;
        }

        public BuyWorkplaceDialog SetBuyClickHandler(BuyClickHandler onBuyClicked)
        {
            _onBuyClicked = onBuyClicked;
            return this;
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so updates that arrive while the dialog is hidden are
            // missed until SetData runs again.
            Messenger.AddListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
        }

        private void OnMoneyChanged(Bundle bundle)
        {
            // Reads the new balance from the bundle under MONEY_UPDATED_VALUE.
            UpdateMoney(bundle.Get<double>(MessageKeys.MONEY_UPDATED_VALUE));
        }

        private void UpdateMoney(double moneyCount)
        {
            // A balance equal to the price counts as enough: 100 money against a price of 100
            // keeps the original colour, while 99 turns the price red.
            _enoughMoney = moneyCount >= _price;
            _priceText.color = moneyCount >= _price ? _startColor : Color.red;
        }
        
        private void UpdateDiamonds(long diamondsCount)
        {

            _enoughDiamonds = diamondsCount >= _price;

            _priceDiamondsText.color = diamondsCount >= _price ? _startColor : Color.red;
        }
    }
}
