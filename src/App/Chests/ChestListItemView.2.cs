using System;
using System.Linq;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.Library.Collections;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Chests
{
    public class ChestListItemView : MonoBehaviour
    {
        #region Variables

        [SerializeField] private ChestType _type;

        [SerializeField]
        private LocalizedText _countText;

        [SerializeField]
        private LocalizedText _moneyChance;

        [SerializeField]
        private LocalizedText _diamondsChance;

        [SerializeField]
        private LocalizedText _bonusChance;

        [SerializeField]
        private LocalizedText _bonusSetChance;

        [SerializeField]
        private Image _bonusImage;

        [SerializeField]
        private Image[] _bonusPackImages;

        [SerializeField]
        private Button _openButton;

        [SerializeField]
        private Button _buyButton;

        [SerializeField]
        private ChestsSetup _chestsSetup;

        [SerializeField]
        private BonusesSetup _bonusesSetup;

        private System.Collections.Generic.List<IChestStateView> _stateViews;

        private Action<ChestType> _onOpenClicked;
        private Action<ChestType> _onBuyClicked;
        private long _count;

        #endregion Variables

        #region Unity methods

        /// <summary>
        /// Child state views are collected once, so state views added later are not updated by
        /// SetCount.
        /// </summary>
        private void Awake()
        {
            _stateViews = GetComponentsInChildren<IChestStateView>().ToList();

            // The handlers do nothing useful until SetCallbacks has run, and clicking before then
            // throws.
            _openButton.onClick.AddListener(() =>
            {
                _onOpenClicked(_type);
            });

            _buyButton.onClick.AddListener(() =>
            {
                _onBuyClicked(_type);
            });
        }

        private void Start()
        {
            Chest chest = _chestsSetup.Get(_type);
            // P0 shows a fraction with no decimals, so 0.25 becomes "25 %"; the exact form depends
            // on the current culture.
            _moneyChance.SetExactText(String.Format("{0:P0}", chest.MoneyChance));
            _diamondsChance.SetExactText(String.Format("{0:P0}", chest.DiamondsChance));
            _bonusChance.SetExactText(String.Format("{0:P0}", chest.BonusChance));
            _bonusSetChance.SetExactText(String.Format("{0:P0}", chest.BonusesSetChance));

            BonusData[] bonusesData = _bonusesSetup.BonusesData;
            // The preview bonus is random on every open, so it does not show what the chest will
            // give.
            _bonusImage.sprite = CollectionUtils.Random(bonusesData).BonusImage;

            // Each bonus set stores its items by BonusNumber, which is used as an index into
            // BonusesData. A number outside that array throws.
            BonusSetData bonusSetData = CollectionUtils.Random(_bonusesSetup.BonusesSetData, 1);
            _bonusPackImages[0].sprite = bonusesData[(int) bonusSetData.BonusSetItem1.BonusNumber].BonusImage;
            _bonusPackImages[1].sprite = bonusesData[(int) bonusSetData.BonusSetItem2.BonusNumber].BonusImage;
            _bonusPackImages[2].sprite = bonusesData[(int) bonusSetData.BonusSetItem3.BonusNumber].BonusImage;
        }

        #endregion Unity methods

        #region Methods

        public void SetCallbacks(Action<ChestType> onOpenClicked, Action<ChestType> onBuyClicked)
        {
            _onBuyClicked = onBuyClicked;
            _onOpenClicked = onOpenClicked;
        }

        /// <summary>
        /// With a count above zero the Open button is shown and the images are opaque; with zero
        /// only Buy is shown.
        /// </summary>
        public void SetCount(long count)
        {
            _count = count;
            _countText.SetExactText(count.ToString());

            foreach (IChestStateView stateView in _stateViews)
            {
                stateView.SetActive(count > 0);
            }

            _openButton.gameObject.SetActive(count > 0);
            _buyButton.gameObject.SetActive(count == 0);
        }

        #endregion Methods

        #region Properties

        public ChestType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Active is true only after SetCount has been called with a positive count.
        /// </summary>
        public bool Active
        {
            get { return _count > 0; }
        }

        #endregion Properties
    }
}
