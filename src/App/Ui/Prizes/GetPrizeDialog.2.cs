using System;
using Mafia.App.PremShop;
using Mafia.App.View;
using Mafia.Library;
using Mafia.Library.Collections;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using DG.Tweening;
using Mafia.App.Chests;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.Library.Common;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Mafia.App.Ui.Prizes
{
    /// <summary>
    /// Pop-up that shows one prize and, on collect, flies its items to on-screen counters, credits
    /// them and hides once every flight has ended.
    /// </summary>
    public class GetPrizeDialog : Dialog
    {
        [SerializeField] private LocalizedText _titleText;
        [SerializeField] private DiamondPrizeView _diamondPrize;
        [SerializeField] private BonusPrizeView _bonusPrizeView;
        [SerializeField] private PackPrizeView _packPrizeView;
        [SerializeField] private PremPrizeView _premPrizeView;
        [SerializeField] private LocalizedText _descriptionText;
        [SerializeField] private LocalizedText _buttonText;
        [SerializeField] private Button _collectButton;

        [SerializeField] private BonusesSetup _bonusesSetup;
        [SerializeField] private PremPurchasesSetup _premPurchasesSetup;
        [SerializeField] private PremPurchasesInfoSetup _premPurchasesInfoSetup;

        [SerializeField] private GameObject _diamondsItem;
        [SerializeField] private GameObject _bonusItem;
        [SerializeField] private GameObject _bonusSetItem;
        [SerializeField] private GameObject _chestItem;
        private GameObjectPool _pool;
        private GameObjectPool _poolBonuses;
        private GameObjectPool _chestItemsPool;

        private PrizeItem _prizeItem;
        private Action _onCollect;

        /// <summary>
        /// Number of flights still running; each flight adds one before its tween starts and
        /// removes one in its completion callback, and Hide runs when it returns to zero.
        /// </summary>
        private int _activeMoves;
        /// <summary>
        /// Guards CollectPrize so a second button press cannot start flights or credit the prize
        /// twice.
        /// </summary>
        private bool _collected;
        protected override void Start()
        {
            base.Start();
            _collectButton.onClick.AddListener(CollectPrize);
        }

        /// <summary>
        /// Broadcasts the diamond change only for premium purchases that carry diamonds; plain
        /// diamond prizes are credited through PlayerState in MoveDiamonds instead.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            long diamondsCount = PremPurchaseUtils.GetDiamondsCount(_prizeItem.PremPurchaseType);
            if (diamondsCount > 0)
            {
                Messenger.Broadcast("MessageKeys_diamonds_updated",
                    new Bundle().Set("MessageKeys_diamonds_updated_value", PlayerState.GetDiamondsCount())
                        .Set("MessageKeys_diamonds_change_value", diamondsCount).Set("MessageKeys_value_update_delay", 0f));
            }
        }

        /// <summary>
        /// Must run before the player can press collect, since CollectPrize and Hide read the
        /// stored prize item.
        /// </summary>
        public void Setup(string titleKey, string buttonKey, PrizeItem prizeItem, Action onCollect)
        {
            _onCollect = onCollect;
            _prizeItem = prizeItem;

            _titleText.SetText(titleKey);
            _buttonText.SetText(buttonKey);

            // All views are switched off first so a reused dialog never keeps a view from the
            // previous prize.
            _diamondPrize.gameObject.SetActive(false);
            _bonusPrizeView.gameObject.SetActive(false);
            _packPrizeView.gameObject.SetActive(false);
            _premPrizeView.gameObject.SetActive(false);

            switch (_prizeItem.GetType())
            {
                case PrizeType.DIAMONDS:
                    _diamondPrize.SetPrizeItem(prizeItem);
                    _diamondPrize.gameObject.SetActive(true);
                    _descriptionText.SetExactText("x" + _prizeItem.DiamondsCount);
                    break;
                case PrizeType.BONUS:
                    _bonusPrizeView.SetPrizeItem(prizeItem);
                    _bonusPrizeView.gameObject.SetActive(true);
                    _descriptionText.SetExactText("x" + _prizeItem.BonusesCount);
                    break;
                case PrizeType.PREM:
                    _premPrizeView.SetPrizeItem(prizeItem);
                    _premPrizeView.gameObject.SetActive(true);
                    _descriptionText.SetText(_premPurchasesInfoSetup.Get(prizeItem.PremPurchaseType).NameKey);
                    break;
                case PrizeType.PACK:
                    // A pack with exactly one bonus is shown as diamonds plus that bonus side by
                    // side; larger packs use the pack icon.
                    if (prizeItem.BonusNumbers.Length == 1) // Diamond + bonus
                    {
                        _diamondPrize.SetPrizeItem(prizeItem);
                        _diamondPrize.gameObject.SetActive(true);
                        _bonusPrizeView.SetPrizeItem(prizeItem);
                        _bonusPrizeView.gameObject.SetActive(true);
                        _descriptionText.SetExactText("x" + _prizeItem.BonusesCount + "& x" + _prizeItem.DiamondsCount);
                    }
                    else
                    {
                        // The separate diamond view appears only when the pack has no custom image
                        // of its own.
                        if (prizeItem.DiamondsCount > 0 && prizeItem.Image == null)
                        {
                            _diamondPrize.SetPrizeItem(prizeItem);
                            _diamondPrize.gameObject.SetActive(true);
                        }

                        _packPrizeView.SetPrizeItem(prizeItem);
                        _packPrizeView.gameObject.SetActive(true);
                        _descriptionText.SetExactText("");
                    }

                    break;
                default:
                    // PrizeType.NONE lands here, so a prize with nothing in it throws instead of
                    // opening an empty dialog.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Order matters: every Move method raises the flight count before the dialog is
        /// deactivated, and a prize with no flights never reaches Hide.
        /// </summary>
        private void CollectPrize()
        {
            if (_collected) return;
            _collected = true;
            if (_prizeItem.DiamondsCount > 0) MoveDiamonds();
            if (_prizeItem.BonusNumbers.Length > 0) MoveBonuses();
            if (_prizeItem.BronzeChestsCount > 0 || _prizeItem.GoldChestsCount > 0 ||
                _prizeItem.PlatinumChestsCount > 0) MoveChestsPack();
            if (_prizeItem.PremPurchaseType != PremPurchaseType.NONE) MovePrem();
            NotificationController.HideDailyNotification();
            // Random.Range with int bounds excludes the upper bound, so this picks 0 or 1 with
            // equal chance.
            Context.SoundPlayer.PlaySound(Random.Range(0, 2) == 1 ? "take_present_1" : "take_present_2",
                AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
            _onCollect?.Invoke();
            gameObject.SetActive(false);
        }

        private void MoveDiamonds()
        {
            // Items are parented to the dialog's parent so they stay visible after this dialog is
            // deactivated at the end of CollectPrize.
            _pool = new GameObjectPool(_diamondsItem, transform.parent);
            var fromPoint = (Vector2)_descriptionText.transform.position;
            // One flying object per diamond, so a count of 50 spawns 50 objects and 50 flights.
            for (var i = 0; i < _prizeItem.DiamondsCount; i++)
            {
                var diamondObject = _pool.Obtain();
                diamondObject.SetActive(true);
                diamondObject.transform.position = fromPoint;
                _activeMoves++;
                // Zero-duration scale makes the item invisible at once before its first move.
                diamondObject.transform.DOScale(0, 0);
                var sequence = DOTween.Sequence();
                var growSequence = DOTween.Sequence();
                growSequence.Append(diamondObject.transform.DOScale(diamondObject.transform.localScale.x * 1.2f, 0.5f));
                growSequence.Append(diamondObject.transform.DOScale(diamondObject.transform.localScale.x * 0.5f, 0.5f));
                var move = diamondObject.GetComponent<RectTransform>()
                    .DOMove((Vector3)(fromPoint + Random.insideUnitCircle * 6f), 0.5f);
                move.SetEase(Ease.OutQuad);
                // A random delay of up to 0.2 seconds per item staggers the group instead of
                // moving it in lockstep.
                move.SetDelay(Random.Range(0f, 0.2f));
                sequence.Append(move);
                var targetMove = diamondObject.transform.DOMove(
                    GameObject.FindWithTag("diamondTarget").transform.position, 0.7f);
                targetMove.SetEase(Ease.InCirc);
                targetMove.onComplete = () =>
                {
                    diamondObject.transform.parent = null;
                    Destroy(diamondObject);
                    OnMoveFinished();
                };
                sequence.Append(targetMove);
            }

            _diamondsItem.SetActive(false);
            // Diamonds are credited once for the whole count, not per arriving item.
            PlayerState.AppendDiamondsCount(_prizeItem.DiamondsCount, 1f);
        }

        private void MoveBonuses()
        {
            _poolBonuses = new GameObjectPool(_bonusItem, transform.parent);
            var fromPoint = (Vector2)_descriptionText.transform.position;
            foreach (var bonusNumber in _prizeItem.BonusNumbers)
            {
                // Every bonus number is repeated BonusesCount times; two numbers with a count of 3
                // give 6 bonuses and 6 flights.
                for (var i = 0; i < _prizeItem.BonusesCount; i++)
                {
                    var bonus = new Bonus(_bonusesSetup.BonusesData[bonusNumber]);
                    print("MoveBonuses = " + bonusNumber);
                    // A divider of zero leaves the duration unchanged, which also avoids dividing
                    // by zero.
                    if (_prizeItem.DurationDivider != 0)
                    {
                        bonus.Duration /= _prizeItem.DurationDivider;
                    }
                    // Each bonus is stored as soon as it is created, before its flight starts.
                    MafiaContext.DataHelper.Set(bonus);
                    var bonusObject = _poolBonuses.Obtain();
                    bonusObject.GetComponentInChildren<BonusUiViewSmall>().Setup(bonus);
                    bonusObject.SetActive(true);
                    bonusObject.transform.position = fromPoint;
                    _activeMoves++;
                    bonusObject.transform.DOScale(0, 0);
                    var sequence = DOTween.Sequence();
                    var growSequence = DOTween.Sequence();
                    growSequence.Append(
                        bonusObject.transform.DOScale(bonusObject.transform.localScale.x * 1.2f, 0.5f));
                    growSequence.Append(bonusObject.transform.DOScale(bonusObject.transform.localScale.x * 0.5f, 0.5f));
                    var move = bonusObject.GetComponent<RectTransform>()
                        .DOMove((Vector3)(fromPoint + Random.insideUnitCircle * 6f), 0.5f);
                    move.SetEase(Ease.OutQuad);
                    move.SetDelay(Random.Range(0f, 0.2f));
                    sequence.Append(move);
                    var targetMove =
                        bonusObject.transform.DOMove(GameObject.FindWithTag("bonusTarget").transform.position, 0.7f);
                    targetMove.SetEase(Ease.InCirc);
                    targetMove.onComplete = () =>
                    {
                        bonusObject.transform.parent = null;
                        Destroy(bonusObject);
                        OnMoveFinished();
                    };
                    sequence.Append(targetMove);
                }
            }

            _bonusItem.SetActive(false);
        }

        private void MovePrem()
        {
            // Chest sets fly one bronze, gold or platinum chest per count from the first
            // description entry of the set's info.
            if (_prizeItem.PremPurchaseType == PremPurchaseType.BRONZE_CHESTS_SMALL_SET)
            {
                _chestItemsPool = new GameObjectPool(_chestItem, transform.parent);
                var setup = _premPurchasesSetup.Get(PremPurchaseType.BRONZE_CHESTS_SMALL_SET);
                var info = _premPurchasesInfoSetup.Get(PremPurchaseType.BRONZE_CHESTS_SMALL_SET);
                var newPrizeItem = new PrizeItem {BronzeChestsCount = 1};
                for (var i = 0; i < info.Descriptions[0].Count; i++)
                {
                    MoveChest(newPrizeItem);
                }
            }
            else if (_prizeItem.PremPurchaseType == PremPurchaseType.GOLD_CHESTS_SMALL_SET)
            {
                _chestItemsPool = new GameObjectPool(_chestItem, transform.parent);
                var setup = _premPurchasesSetup.Get(PremPurchaseType.GOLD_CHESTS_SMALL_SET);
                var info = _premPurchasesInfoSetup.Get(PremPurchaseType.GOLD_CHESTS_SMALL_SET);
                var newPrizeItem = new PrizeItem {GoldChestsCount = 1};
                for (var i = 0; i < info.Descriptions[0].Count; i++)
                {
                    MoveChest(newPrizeItem);
                }
            }
            else if (_prizeItem.PremPurchaseType == PremPurchaseType.PLATINUM_CHESTS_SMALL_SET)
            {
                _chestItemsPool = new GameObjectPool(_chestItem, transform.parent);
                var setup = _premPurchasesSetup.Get(PremPurchaseType.PLATINUM_CHESTS_SMALL_SET);
                var info = _premPurchasesInfoSetup.Get(PremPurchaseType.PLATINUM_CHESTS_SMALL_SET);
                var newPrizeItem = new PrizeItem {PlatinumChestsCount = 1};
                for (var i = 0; i < info.Descriptions[0].Count; i++)
                {
                    MoveChest(newPrizeItem);
                }
            }
            else
            {
                _premPrizeView.gameObject.SetActive(true);
                _premPrizeView.SetPrizeItem(_prizeItem);
                // The view is moved out of the dialog so it keeps animating after the dialog is
                // deactivated.
                _premPrizeView.transform.parent = transform.parent;
                _activeMoves++;
                // Moves the premium icon 21 units up over one second while it swells to 1.2 and
                // shrinks to 0.2 of its scale.
                _premPrizeView.transform.DOMove(_premPrizeView.transform.position + Vector3.up * 21, 1)
                    .onComplete = () =>
                {
                    _premPrizeView.transform.parent = null;
                    Destroy(_premPrizeView);
                    OnMoveFinished();
                };
                var sequence = DOTween.Sequence();
                sequence.Append(
                    _premPrizeView.transform.DOScale(_premPrizeView.transform.localScale.x * 1.2f, 0.5f));
                sequence.Append(_premPrizeView.transform.DOScale(_premPrizeView.transform.localScale.x * 0.2f, 0.5f));
            }
        }

        private void MoveChestsPack()
        {
            _chestItemsPool = new GameObjectPool(_chestItem, transform.parent);
            var bronzePrizeItem = new PrizeItem {BronzeChestsCount = _prizeItem.BronzeChestsCount};
            var goldPrizeItem = new PrizeItem {GoldChestsCount = _prizeItem.GoldChestsCount};
            var platinumPrizeItem = new PrizeItem {PlatinumChestsCount = _prizeItem.PlatinumChestsCount};
            for (var i = 0; i < bronzePrizeItem.BronzeChestsCount; i++)
            {
                MoveChest(bronzePrizeItem);
            }

            for (var i = 0; i < goldPrizeItem.GoldChestsCount; i++)
            {
                MoveChest(goldPrizeItem);
            }

            for (var i = 0; i < platinumPrizeItem.PlatinumChestsCount; i++)
            {
                MoveChest(platinumPrizeItem);
            }
            // Chest packs also fly any bonus numbers they hold, so CollectPrize can reach
            // MoveBonuses twice for the same prize.
            MoveBonuses();

            // Chests are credited by type once, after all their flights have been started.
            ChestUtils.AddChests(ChestType.BRONZE, _prizeItem.BronzeChestsCount);
            ChestUtils.AddChests(ChestType.GOLD, _prizeItem.GoldChestsCount);
            ChestUtils.AddChests(ChestType.PLATINUM, _prizeItem.PlatinumChestsCount);
        }

        private void MoveChest(PrizeItem chestPrizeItem)
        {
            var chestObject = _chestItemsPool.Obtain();
            var fromPoint = (Vector2)_descriptionText.transform.position;
            // Each flying chest shows the single-type prize item, so PackPrizeView picks that
            // chest's icon.
            chestObject.GetComponentInChildren<PackPrizeView>().SetPrizeItem(chestPrizeItem);
            chestObject.SetActive(true);
            chestObject.transform.position = fromPoint;
            _activeMoves++;
            chestObject.transform.DOScale(0, 0);
            var sequence = DOTween.Sequence();
            var growSequence = DOTween.Sequence();
            growSequence.Append(
                chestObject.transform.DOScale(chestObject.transform.localScale.x * 1.2f, 0.5f));
            growSequence.Append(
                chestObject.transform.DOScale(chestObject.transform.localScale.x * 0.5f, 0.5f));
            var move = chestObject.GetComponent<RectTransform>()
                .DOMove((Vector3)(fromPoint + Random.insideUnitCircle * 6f), 0.5f);
            move.SetEase(Ease.OutQuad);
            move.SetDelay(Random.Range(0f, 0.2f));
            sequence.Append(move);
            var targetMove =
                chestObject.transform.DOMove(GameObject.FindWithTag("chestTarget").transform.position, 0.7f);
            targetMove.SetEase(Ease.InCirc);
            targetMove.onComplete = () =>
            {
                chestObject.transform.parent = null;
                Destroy(chestObject);
                OnMoveFinished();
            };
            sequence.Append(targetMove);
        }

        /// <summary>
        /// Called by every finished flight; Hide runs exactly once, when the last one ends.
        /// </summary>
        private void OnMoveFinished()
        {
            _activeMoves--;
            if (_activeMoves == 0)
            {
                Hide();
            }
        }
    }
}
