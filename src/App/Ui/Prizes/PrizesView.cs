/*
 * Shows a prize panel for one PrizeItem and, on collection, credits the player and flies reward
 * icons to their counters. Setup must run first: it stores the item and the completion callback
 * and turns on only the sub-views matching the prize type. CollectPrize then starts one Move
 * method per kind of reward the item carries. Each flying icon raises a shared counter, and its
 * landing callback lowers it through OnMoveFinished. When the counter returns to zero, the stored
 * callback fires.
 */
namespace Mafia.App.Ui.Prizes
{
    using System;
    using App;
    using App.Chests;
    using App.Common;
    using App.Gameplay.Model;
    using App.Gameplay.Model.Bonuses;
    using App.Gameplay.Model.Locations;
    using App.PremShop;
    using App.View;
    using DG.Tweening;
    using Library;
    using Library.Collections;
    using Library.Common;
    using Library.Dialogs;
    using Library.View;
    using UnityEngine;
    using UnityEngine.Serialization;
    using UnityEngine.UI;
    using Random = UnityEngine.Random;

    public class PrizesView : MonoBehaviour
    {
        [SerializeField] private DiamondPrizeView _diamondPrize;
        [SerializeField] private BonusPrizeView _bonusPrizeView;
        [SerializeField] private PackPrizeView _packPrizeView;

        [SerializeField]
        private Mafia.App.Ui.Prizes.PremPrizeView _premPrizeView;
        

        /// <summary>
        /// Optional caption, since every use is null-checked; when present, its position is also
        /// where the flying icons start.
        /// </summary>
        [SerializeField] private LocalizedText _descriptionText;
        [SerializeField] private BonusesSetup _bonusesSetup;
        [SerializeField]
        private Mafia.App.PremShop.PremPurchasesSetup _premPurchasesSetup;

        
        [SerializeField] private PremPurchasesInfoSetup _premPurchasesInfoSetup;
        [SerializeField] private LocationDataContainer _locationDataContainer;

        [SerializeField] private GameObject _diamondsItem;
        [SerializeField] private GameObject _bonusItem;
        [SerializeField] private GameObject _chestItem;
        [SerializeField] private GameObject _moneyItem;

        /// <summary>
        /// Each Move method replaces its pool on every call, and flying items are destroyed on
        /// landing rather than returned to the pool.
        /// </summary>
        private GameObjectPool _diamondItemsPool;
        private GameObjectPool _poolBonuses;
        private GameObjectPool _chestItemsPool;
        private GameObjectPool _moneyItemsPool;

        private PrizeItem _prizeItem;
        /// <summary>
        /// Number of icons still in flight; raised once per started flight and lowered once per
        /// landing.
        /// </summary>
        private int _activeMoves;

        /// <summary>
        /// Set on the first CollectPrize and never cleared here, so crediting and animation happen
        /// at most once per instance.
        /// </summary>
        private bool _collected;
        private Action _onAllMovesCompleted;

        /// <summary>
        /// Hides all four sub-views, then shows the ones for the prize type. Any type outside the
        /// four handled cases is logged and throws.
        /// </summary>
        public void Setup(PrizeItem prizeItem, Action onAllMovesCompleted)
        {
            _onAllMovesCompleted = onAllMovesCompleted;
            _prizeItem = prizeItem;
            transform.gameObject.SetActive(true);
            _diamondPrize.gameObject.SetActive(false);
            _bonusPrizeView.gameObject.SetActive(false);
            _packPrizeView.gameObject.SetActive(false);
            _premPrizeView.gameObject.SetActive(false);

            // The caption for counted prizes is "x" plus the count; for example 5 diamonds shows
            // "x5".
            switch (_prizeItem.GetType())
            {
                case PrizeType.DIAMONDS:
                    _diamondPrize.SetPrizeItem(prizeItem);
                    _diamondPrize.gameObject.SetActive(true);
                    _descriptionText?.SetExactText("x" + _prizeItem.DiamondsCount);
                    break;
                case PrizeType.BONUS:
                    _bonusPrizeView.SetPrizeItem(prizeItem);
                    _bonusPrizeView.gameObject.SetActive(true);
                    _descriptionText?.SetExactText("x" + _prizeItem.BonusesCount);
                    break;
                case PrizeType.PREM:
                    _premPrizeView.SetPrizeItem(prizeItem);
                    _premPrizeView.gameObject.SetActive(true);
                    // Premium prizes show a localized name key looked up by purchase type, rather
                    // than a number.
                    _descriptionText?.SetText(_premPurchasesInfoSetup.Get(prizeItem.PremPurchaseType).NameKey);
                    break;
                case PrizeType.PACK:
                    // A pack with exactly one bonus number shows diamonds and bonus side by side.
                    // For example, 2 bonuses and 10 diamonds give the caption "x2& x10".
                    if (prizeItem.BonusNumbers.Length == 1)
                    {
                        _diamondPrize.SetPrizeItem(prizeItem);
                        _diamondPrize.gameObject.SetActive(true);
                        _bonusPrizeView.SetPrizeItem(prizeItem);
                        _bonusPrizeView.gameObject.SetActive(true);
                        _descriptionText?.SetExactText("x" + _prizeItem.BonusesCount + "& x" +
                                                       _prizeItem.DiamondsCount);
                    }
                    else
                    {
                        // Money packs show the money they will credit: diamond price times
                        // minutes. A price of 500 and 3 minutes shows 1500 in LargeNumber format.
                        if (prizeItem.MoneyCountMinutes > 0)
                        {
                            _packPrizeView.SetPrizeItem(prizeItem);
                            _packPrizeView.gameObject.SetActive(true);
                            _descriptionText?.SetExactText(LargeNumber.ToString(
                                GameBalance.GetDiamondPrice(_locationDataContainer) *
                                _prizeItem.MoneyCountMinutes));
                        }
                        else if (prizeItem.DiamondsCount > 0 && prizeItem.Image == null)
                        {
                            _diamondPrize.SetPrizeItem(prizeItem);
                            _diamondPrize.gameObject.SetActive(true);
                            _packPrizeView.SetPrizeItem(prizeItem);
                            _packPrizeView.gameObject.SetActive(true);
                            _descriptionText?.SetExactText("");
                        }
                        else
                        {
                            _packPrizeView.SetPrizeItem(prizeItem);
                            _packPrizeView.gameObject.SetActive(true);
                            _descriptionText?.SetExactText("");
                        }
                    }

                    break;
                default:
                    Debug.Log(_prizeItem.ToString());
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Starts every reward animation, then plays a sound and hides the panel. Flights run on
        /// objects parented outside this panel, so hiding it here does not cut them short.
        /// </summary>
        public void CollectPrize()
        {
            if (_collected) return;
            _collected = true;

            // Each kind of reward is checked on its own, so one item can start several kinds of
            // flight at once. Every counter increment happens in this call, before any tween
            // lands, so the completion callback cannot fire early. If nothing is animated, the
            // counter stays at zero and the callback is never invoked.
            if (_prizeItem.DiamondsCount > 0)
            {
                MoveDiamonds();
            }

            if (_prizeItem.MoneyCountMinutes > 0)
            {
                MoveMoney();
            }

            if ((_prizeItem.BonusNumbers.Length > 0))
            {
                MoveBonuses();
            }

            if ((_prizeItem.BronzeChestsCount > 0 || _prizeItem.GoldChestsCount > 0 || _prizeItem.PlatinumChestsCount > 0))
            {
                MoveChestsPack();
            }
            if (_prizeItem.PremPurchaseType != PremPurchaseType.NONE)
            {
                MovePrem();
            }

            NotificationController.HideDailyNotification();

            // The integer Random.Range excludes its upper bound, so it returns 0 or 1 with equal
            // chance: 1 picks the first sound and 0 the second. Either plays at volume 0.4 on the
            // SFX group.
            Context.SoundPlayer.PlaySound(Random.Range(0, 2) == 1 ? "take_present_1" : "take_present_2",
                AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
            transform.gameObject.SetActive(false);
        }
        

        /// <summary>
        /// Spawns one diamond icon per diamond, so 10 diamonds means 10 flights. It credits the
        /// whole amount right away, without waiting for any landing.
        /// </summary>
        private void MoveDiamonds()
        {
            // Icons go under the dialog's parent, so they stay visible after this panel is
            // deactivated. This needs a Dialog among the ancestors.
            _diamondItemsPool = new GameObjectPool(_diamondsItem, GetComponentInParent<Mafia.Library.Dialogs.Dialog>().transform.parent);
            Vector2 originPosition = _descriptionText != null ? _descriptionText.transform.position : transform.position;
            for (int i = 0; i < _prizeItem.DiamondsCount; i++)
            {
                var diamondObject = _diamondItemsPool.Obtain();
                diamondObject.SetActive(true);
                diamondObject.transform.position = originPosition;
                ++_activeMoves;
                // Starts the icon at zero scale so it appears to pop out of the caption.
                diamondObject.transform.DOScale(0, 0);

                // Two sequences run side by side. The scale sequence grows the icon to 1.2x, then
                // shrinks it to 0.5x over 1 s in total. The move sequence scatters the icon within
                // 6 units of the origin over 0.5 s after a random 0–0.2 s delay, then flies it to
                // the target in 0.7 s. A flight therefore lasts 1.2–1.4 s.
                var moveSequence = DOTween.Sequence();
                var scaleSequence = DOTween.Sequence();
                scaleSequence.Append(diamondObject.transform.DOScale(diamondObject.transform.localScale.x * 1.2f, 0.5f));
                scaleSequence.Append(diamondObject.transform.DOScale(diamondObject.transform.localScale.x * 0.5f, 0.5f));

                moveSequence.Append(diamondObject.GetComponent<RectTransform>().DOMove(originPosition + Random.insideUnitCircle * 6f, 0.5f).SetEase(Ease.OutExpo).SetDelay(Random.Range(0f, 0.2f)));
                // The target is looked up by tag for every icon, so an object tagged diamondTarget
                // must exist when collecting, or the call throws.
                moveSequence.Append(diamondObject.transform.DOMove(GameObject.FindWithTag("diamondTarget").transform.position, 0.7f).SetEase(Ease.InSine).OnComplete(() =>
                {
                    // Landing destroys the icon and then counts the flight as finished.
                    diamondObject.transform.parent = null;
                    Destroy(diamondObject);
                    OnMoveFinished();
                }));
            }
            // Hides the template object itself, so it does not linger after the copies are
            // spawned.
            _diamondsItem.SetActive(false);
            PlayerState.AppendDiamondsCount(_prizeItem.DiamondsCount, 1f);
        }

        /// <summary>
        /// Always flies 40 money icons, whatever the amount. The amount credited is diamond price
        /// times MoneyCountMinutes, as in the Setup caption.
        /// </summary>
        private void MoveMoney()
        {
            _moneyItemsPool = new GameObjectPool(_moneyItem, GetComponentInParent<Mafia.Library.Dialogs.Dialog>().transform.parent);
            Vector2 originPosition = _descriptionText != null ? _descriptionText.transform.position : transform.position;
            for (int i = 0; i < 40; i++)
            {
                var moneyObject = _moneyItemsPool.Obtain();
                moneyObject.SetActive(true);
                moneyObject.transform.position = originPosition;
                ++_activeMoves;
                moneyObject.transform.DOScale(0, 0);

                var moveSequence = DOTween.Sequence();
                var scaleSequence = DOTween.Sequence();
                scaleSequence.Append(moneyObject.transform.DOScale(moneyObject.transform.localScale.x * 1.2f, 0.5f));
                scaleSequence.Append(moneyObject.transform.DOScale(moneyObject.transform.localScale.x * 0.5f, 0.5f));

                moveSequence.Append(moneyObject.GetComponent<RectTransform>().DOMove(originPosition + Random.insideUnitCircle * 6f, 0.5f).SetEase(Ease.OutExpo).SetDelay(Random.Range(0f, 0.2f)));
                moveSequence.Append(moneyObject.transform.DOMove(GameObject.FindWithTag("MoneyTarget").transform.position, 0.7f).SetEase(Ease.InSine).OnComplete(() =>
                {
                    moneyObject.transform.parent = null;
                    Destroy(moneyObject);
                    OnMoveFinished();
                }));
            }
            _moneyItem.SetActive(false);
            PlayerState.AppendMoneyCount(GameBalance.GetDiamondPrice(_locationDataContainer) * _prizeItem.MoneyCountMinutes, 1f);
        }

        /// <summary>
        /// Spawns BonusesCount copies of every listed bonus. For example, 2 bonus numbers with a
        /// count of 3 give 6 bonuses and 6 flights. Each bonus is stored through DataHelper as it
        /// is created, so crediting happens here.
        /// </summary>
        private void MoveBonuses()
        {
            _poolBonuses =
                new GameObjectPool(_bonusItem, GetComponentInParent<Mafia.Library.Dialogs.Dialog>().transform.parent);
            Vector2 originPosition = _descriptionText != null ? _descriptionText.transform.position : transform.position;

            foreach (var bonusNumber in _prizeItem.BonusNumbers)
            {
                for (int i = 0; i < _prizeItem.BonusesCount; i++)
                {
                    // The bonus number is used directly as an index into BonusesData, so it must
                    // be within range of that list.
                    Bonus bonus = new Bonus(_bonusesSetup.BonusesData[bonusNumber]);
                    print("MoveBonuses = " +bonusNumber);
                    // A nonzero divider shortens the configured duration; for example, 60 with a
                    // divider of 3 becomes 20. A divider of 0 leaves the duration as configured.
                    if (_prizeItem.DurationDivider != 0)
                    {
                        bonus.Duration = bonus.Duration / _prizeItem.DurationDivider;
                    }
                    else
                    {
                        bonus.Duration = bonus.Duration;
                    }

                    MafiaContext.DataHelper.Set(bonus);

                    var bonusObject = _poolBonuses.Obtain();
                    // The flying icon is set up with this bonus, so it shows the bonus with its
                    // adjusted duration.
                    bonusObject.GetComponentInChildren<BonusUiViewSmall>().Setup(bonus);
                    bonusObject.SetActive(true);
                    bonusObject.transform.position = originPosition;
                    ++_activeMoves;
                    bonusObject.transform.DOScale(0, 0);

                    var moveSequence = DOTween.Sequence();

                    var scaleSequence = DOTween.Sequence();
                    scaleSequence.Append(bonusObject.transform.DOScale(bonusObject.transform.localScale.x * 1.2f, 0.5f));
                    scaleSequence.Append(bonusObject.transform.DOScale(bonusObject.transform.localScale.x * 0.5f, 0.5f));

                    moveSequence.Append(bonusObject.GetComponent<RectTransform>()
                        .DOMove(originPosition + Random.insideUnitCircle * 6f, 0.5f).SetEase(Ease.OutExpo)
                        .SetDelay(Random.Range(0f, 0.2f)));
                    moveSequence.Append(bonusObject.transform
                        .DOMove(GameObject.FindWithTag("bonusTarget").transform.position, 0.7f).SetEase(Ease.InSine)
                        .OnComplete(() =>
                        {
                            bonusObject.transform.parent = null;
                            Destroy(bonusObject);
                            OnMoveFinished();
                        }));
                }
            }

            _bonusItem.SetActive(false);

        }

        /// <summary>
        /// Chest-set purchases fly single-chest icons, one per Count in the first description of
        /// the purchase info. Any other premium type floats the premium view itself instead.
        /// </summary>
        private void MovePrem()
        {
            if(_prizeItem.PremPurchaseType == PremPurchaseType.BRONZE_CHESTS_SMALL_SET)
            {
                    _chestItemsPool = new GameObjectPool(_chestItem,
                        GetComponentInParent<Mafia.Library.Dialogs.Dialog>().transform.parent);

                _premPurchasesSetup.Get(PremPurchaseType.BRONZE_CHESTS_SMALL_SET);

                var premPurchaseInfoBronze = _premPurchasesInfoSetup.Get(PremPurchaseType.BRONZE_CHESTS_SMALL_SET);
                // A fresh item holding exactly one chest of the set's kind, so each flying icon
                // shows a single chest.
                PrizeItem chestPrizeItemBronze = new PrizeItem();
                chestPrizeItemBronze.BronzeChestsCount = 1;
                for (int i = 0; i < premPurchaseInfoBronze.Descriptions[0].Count; i++)
                {
                    MoveChest(chestPrizeItemBronze);
                }
            
            }
            else if(_prizeItem.PremPurchaseType == PremPurchaseType.GOLD_CHESTS_SMALL_SET)
            {
                _chestItemsPool = new GameObjectPool(_chestItem,
                    GetComponentInParent<Mafia.Library.Dialogs.Dialog>().transform.parent);
                

                _premPurchasesSetup.Get(PremPurchaseType.GOLD_CHESTS_SMALL_SET);

                var premPurchaseInfoGold = _premPurchasesInfoSetup.Get(PremPurchaseType.GOLD_CHESTS_SMALL_SET);
                PrizeItem chestPrizeItemGold = new PrizeItem();
                chestPrizeItemGold.GoldChestsCount = 1;
                for (int i = 0; i < premPurchaseInfoGold.Descriptions[0].Count; i++)
                {
                    MoveChest(chestPrizeItemGold);
                }
            }
            else if(_prizeItem.PremPurchaseType == PremPurchaseType.PLATINUM_CHESTS_SMALL_SET)
            {
                _chestItemsPool = new GameObjectPool(_chestItem,
                    GetComponentInParent<Mafia.Library.Dialogs.Dialog>().transform.parent);
                
                _premPurchasesSetup.Get(PremPurchaseType.PLATINUM_CHESTS_SMALL_SET);

                var premPurchaseInfoPlatinum = _premPurchasesInfoSetup.Get(PremPurchaseType.PLATINUM_CHESTS_SMALL_SET);
                PrizeItem chestPrizeItemPlatinum = new PrizeItem();
                chestPrizeItemPlatinum.PlatinumChestsCount = 1;
                for (int i = 0; i < premPurchaseInfoPlatinum.Descriptions[0].Count; i++)
                {
                    MoveChest(chestPrizeItemPlatinum);
                }
            }
            else
            {
                // The view is moved under the dialog's parent, so it keeps animating after the
                // panel hides. It rises 21 units in 1 s while pulsing to 1.2x and shrinking to
                // 0.2x, and it counts as one flight.
                _premPrizeView.gameObject.SetActive(true);
                _premPrizeView.SetPrizeItem(_prizeItem);
                _premPrizeView.transform.parent = GetComponentInParent<Mafia.Library.Dialogs.Dialog>().transform.parent;
                ++_activeMoves;
                _premPrizeView.transform.DOMove(_premPrizeView.transform.position + Vector3.up * 21f, 1f).OnComplete(() =>
                {
                    _premPrizeView.transform.parent = null;
                    Destroy(_premPrizeView.gameObject);
                    OnMoveFinished();
                });
                var scaleSequence = DOTween.Sequence();
                scaleSequence.Append(_premPrizeView.transform.DOScale(_premPrizeView.transform.localScale.x * 1.2f, 0.5f));
                scaleSequence.Append(_premPrizeView.transform.DOScale(_premPrizeView.transform.localScale.x * 0.2f, 0.5f));
            }
        }

        /// <summary>
        /// Flies one icon per chest of each tier, then adds the chests to the player's stock; the
        /// item's bonuses fly from CollectPrize.
        /// </summary>
        private void MoveChestsPack()
        {
            _chestItemsPool = new GameObjectPool(_chestItem, GetComponentInParent<Mafia.Library.Dialogs.Dialog>().transform.parent);

            // Splits the prize into one item per tier, so icons of each tier show only their own
            // chest type.
            PrizeItem bronzeChestPrizeItem = new PrizeItem();
            bronzeChestPrizeItem.BronzeChestsCount = _prizeItem.BronzeChestsCount;
            PrizeItem goldChestPrizeItem = new PrizeItem();
            goldChestPrizeItem.GoldChestsCount = _prizeItem.GoldChestsCount;
            PrizeItem platinumChestPrizeItem = new PrizeItem();
            platinumChestPrizeItem.PlatinumChestsCount = _prizeItem.PlatinumChestsCount;

            for (int i = 0; i < bronzeChestPrizeItem.BronzeChestsCount; i++)
            {
                MoveChest(bronzeChestPrizeItem);
            }
            for (int i = 0; i < goldChestPrizeItem.GoldChestsCount; i++)
            {
                MoveChest(goldChestPrizeItem);
            }
            for (int i = 0; i < platinumChestPrizeItem.PlatinumChestsCount; i++)
            {
                MoveChest(platinumChestPrizeItem);
            }

            ChestUtils.AddChests(ChestType.BRONZE, _prizeItem.BronzeChestsCount);
            ChestUtils.AddChests(ChestType.GOLD, _prizeItem.GoldChestsCount);
            ChestUtils.AddChests(ChestType.PLATINUM, _prizeItem.PlatinumChestsCount);

        }

        /// <summary>
        /// Uses _chestItemsPool, so the caller must create that pool first. It flies one chest icon
        /// showing the given item to the object tagged chestTarget, with the same timing as the
        /// other icons.
        /// </summary>
        private void MoveChest(PrizeItem chestPrizeItem)
        {
            var chestObject = _chestItemsPool.Obtain();
            Vector2 originPosition = _descriptionText != null ? _descriptionText.transform.position : transform.position;
            chestObject.GetComponentInChildren<PackPrizeView>().SetPrizeItem(chestPrizeItem);
            chestObject.SetActive(true);
            chestObject.transform.position = originPosition;
            ++_activeMoves;
            chestObject.transform.DOScale(0, 0);

            var moveSequence = DOTween.Sequence();

            var scaleSequence = DOTween.Sequence();
            scaleSequence.Append(chestObject.transform.DOScale(chestObject.transform.localScale.x * 1.2f, 0.5f));
            scaleSequence.Append(chestObject.transform.DOScale(chestObject.transform.localScale.x * 0.5f, 0.5f));

            moveSequence.Append(chestObject.GetComponent<RectTransform>().DOMove(originPosition + Random.insideUnitCircle * 6f, 0.5f)
                .SetEase(Ease.OutExpo).SetDelay(Random.Range(0f, 0.2f)));
            moveSequence.Append(chestObject.transform.DOMove(GameObject.FindWithTag("chestTarget").transform.position, 0.7f).SetEase(Ease.InSine)
                .OnComplete(() =>
                {
                    chestObject.transform.parent = null;
                    Destroy(chestObject);
                    OnMoveFinished();
                }));

        }

        /// <summary>
        /// Called once per landing. Only the landing that brings the count back to exactly zero
        /// invokes the callback.
        /// </summary>
        private void OnMoveFinished()
        {
            --_activeMoves;

            if (_activeMoves == 0)
            {
                _onAllMovesCompleted.Invoke();
            }
        }
    }
}
