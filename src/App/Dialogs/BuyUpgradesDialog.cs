/*
 * Shows a workplace's upgrade preview and buys the chosen number of levels. Awake wires four
 * toggles (1, 10, 50 levels, or the most the player can afford), and Setup must run before the
 * dialog is used, because it stores the workplace and handler and selects the 1x toggle. Each
 * toggle change or money update recomputes the upgrade info. UpdateDialog then redraws the stats,
 * progress bars and diamond reward, and UpdateMoneyCount enables the buy button only when the
 * price is affordable. A purchase calls the supplied handler, may fly diamond icons toward a
 * tagged target, and recomputes the dialog for the new level.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.Model.Workplaces.Upgrades;
using Mafia.App.Gameplay.View.Components;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.Ui;
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Mafia.App.Dialogs
{
    /// <summary>
    /// Fields from _levelsCount onward are runtime state; _upgradeInfo and _upgradeLvlCount always
    /// describe the currently selected purchase.
    /// </summary>
    public class BuyUpgradesDialog : Library.Dialogs.Dialog
    {
        [SerializeField] private LocalizedText _nameText;
        [SerializeField] private LocalizedText _levelText;
        [SerializeField] private ResizeProgressBar _progressBar;
        [SerializeField] private ResizeProgressBar _nextProgressBar;
        [SerializeField] private TextMeshProUGUI _capacityText;
        [SerializeField] private TextMeshProUGUI _capacityBonusText;
        [SerializeField] private TextMeshProUGUI _workersCountText;
        [SerializeField] private TextMeshProUGUI _workersCountBonusText;

        [SerializeField] private TextMeshProUGUI _diamondsCountText;
        [SerializeField] private TextMeshProUGUI _progressMultiplierText;
        [SerializeField] private TextMeshProUGUI _incomeText;
        [SerializeField] private TextMeshProUGUI _incomeNextText;
        [SerializeField] private TextMeshProUGUI _durationText;
        [SerializeField] private Toggle _toggle1X;
        [SerializeField] private Toggle _toggle10X;
        [SerializeField] private Toggle _toggle50X;
        [SerializeField] private Toggle _toggleMax;
        [SerializeField] private LocalizedText _priceText;
        [SerializeField] private Button _positiveButton;
        [SerializeField] private GameObject _diamond;
        private WorkplacesViewSetup _workplacesViewSetup;

        private long _levelsCount;
        private long _upgradeLvlCount;
        private long _resultDiamonds;
        private GameObject _diamondTarget;
        private WorkplaceSetup _workplaceSetup;
        private Workplace _workplace;
        private BuyClickHandler _onBuyClicked;
        private CalculatedUpgradeInfo _upgradeInfo;
        private bool _withSpecialLvl;
        private Color _startColor;
        private bool _enoughMoney;

        // ReSharper disable Unity.PerformanceAnalysis
        private void Awake()
        {
            // The original price colour is cached so UpdateMoneyCount can restore it after showing
            // red for an unaffordable price.
            _startColor = _priceText.gameObject.GetComponent<TextMeshProUGUI>().color;
            
            _positiveButton.onClick.AddListener(OnPositiveClicked);
            // Each toggle reports both on and off changes; OnToggleChanged ignores the off event,
            // so only the newly selected toggle recomputes.
            _toggle1X.onValueChanged.AddListener(b => OnToggleChanged(_toggle1X, 1));
            _toggle10X.onValueChanged.AddListener(b => OnToggleChanged(_toggle10X, 10));
            _toggle50X.onValueChanged.AddListener(b => OnToggleChanged(_toggle50X, 50));
            // The count -1 marks the Max toggle: any non-positive count makes OnToggleChanged use
            // the money-based maximum calculation.
            _toggleMax.onValueChanged.AddListener(b => OnToggleChanged(_toggleMax, -1));
        }

        public void Setup(
            WorkplaceSetup workplaceSetup,
            Workplace workplace,
            WorkplacesViewSetup workplacesViewSetup,
            BuyClickHandler onBuyClicked
        )
        {
            _workplaceSetup = workplaceSetup;
            _workplace = workplace;
            _workplacesViewSetup = workplacesViewSetup;
            _onBuyClicked = onBuyClicked;

            // The tagged object is the destination for the flying diamonds in MoveDiamonds;
            // without it the dialog cannot animate rewards, so Setup fails immediately.
            _diamondTarget = GameObject.FindGameObjectWithTag("diamondTarget");

            if (_diamondTarget == null)
            {
                throw new Exception("object with tag diamondTarget not found");
            }

            var prevWithDiamondsLevel =
                SpecialUpgradesContainer.GetPrevWithDiamonds(workplace)?.Level ?? 0;

            var nextInfo = SpecialUpgradesContainer.GetNext(workplace);

            _nextProgressBar.SetProgress(0f);

            if (nextInfo != null)
            {
                // The bar shows progress between the last diamond-awarding level and the next
                // special level, e.g. previous 25, next 50, current 30 gives (30-25)/(50-25) =
                // 0.2.
                _progressBar.SetProgress((
                        workplace.Level - prevWithDiamondsLevel) / ((float)nextInfo.Level - (float)prevWithDiamondsLevel)
                );
            }
            else
            {
                // With no further special level, the bar is shown full.
                _progressBar.SetProgress(1f);
            }

            // Unity fires the listener registered in Awake only when isOn actually changes, which
            // is what fills _upgradeInfo for a 1-level purchase.
            _toggle1X.isOn = true;
        }

        private void OnEnable()
        {
            // The subscription is paired with OnDisable so a hidden dialog stops reacting to money
            // updates.
            Messenger.AddListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
        }

        private void OnToggleChanged(Toggle toggle, long levelsCount)
        {
            if (!toggle.isOn)
            {
                return;
            }
            
            // A fixed count asks for the cost of that many levels; Max asks how many levels the
            // current money covers, so its result can have zero levels.
            _upgradeInfo = levelsCount > 0
                ? GameBalance.GetCalculatedUpgradeInfo(_workplaceSetup, _workplace, levelsCount)
                : GameBalance.CalcMaxUpgradeInfo(_workplaceSetup, _workplace, PlayerState.GetMoneyCount());

            // The resolved level count is kept separately so OnPositiveClicked can repeat the same
            // purchase size after buying.
            _upgradeLvlCount = _upgradeInfo.LevelsCount;

            UpdateDialog();
            // The price check runs after UpdateDialog so the colour and button state match the
            // info that was just shown.
            UpdateMoneyCount(PlayerState.GetMoneyCount());
        }

        private void OnMoneyChanged(Bundle bundle)
        {
            // The Max selection depends on the money amount, so it is fully recomputed; other
            // selections only need the affordability check.
            if (_toggleMax.isOn)
            {
                OnToggleChanged(_toggleMax, -1);
                return;
            }

            var value = bundle.Get<double>(MessageKeys.MONEY_UPDATED_VALUE);
            UpdateMoneyCount(value);
        }

        private void UpdateDialog()
        {
            // Manager bonuses change the displayed stats: capacity and money factors multiply
            // amounts, while speed bonuses shrink the matching phase durations.
            var manager = MafiaContext.DataHelper.GetManager(_workplace);
            var delayMult = 1.0f;
            var transferMult = 1.0f;
            var robberyMult = 1.0f;
            var moneyFactor = 1.0f;
            var managerCapacityMult = 1.0f;

            if (manager != null)
            {
                switch (manager.BonusType)
                {
                    case ManagerBonusType.Capacity:
                        // The capacity bonus applies only to Collecting and Delivering, and the
                        // robbery speed bonus only to Robbery; the other bonuses apply to any
                        // workplace.
                        if (_workplace is Collecting or Delivering)
                        {
                            managerCapacityMult = 1.0f + manager.BonusValue;
                        }

                        break;
                    case ManagerBonusType.RobberySpeed:
                        if (_workplace is Robbery)
                        {
                            robberyMult = 1.0f - manager.BonusValue;
                        }

                        break;
                    case ManagerBonusType.BagActionBonus:
                        delayMult = 1.0f - manager.BonusValue;

                        break;
                    case ManagerBonusType.Moving:
                        transferMult = 1.0f - manager.BonusValue;

                        break;
                    case ManagerBonusType.AdditionalMoney:
                        moneyFactor = 1.0f + manager.BonusValue;

                        break;
                }
            }

            // One cycle is a round trip of moving, two drop/grab actions and one robbery. For
            // example, move 2, drop/grab 0.5 and robbery 3 with no manager give 4 + 1 + 3 = 8 s,
            // so capacity 80 shows 10/s.
            var duration =
                (_workplaceSetup.MoveDuration * 2 * transferMult) +
                (_workplaceSetup.DropGrabDuration * 2 * delayMult) +
                (_workplaceSetup.RobberyDuration * robberyMult);

            _workersCountText.text = $"{_workplace.WorkersCount}";
            _workersCountBonusText.text = $"+{_upgradeInfo.WorkersCountBonus}";
            _incomeText.text = $"{LargeNumber.ToString(_workplace.Capacity * managerCapacityMult * moneyFactor / duration)}/s";
            _incomeNextText.text = $"{LargeNumber.ToString(_upgradeInfo.CapacityBonus * managerCapacityMult * moneyFactor / duration)}/s";
            _durationText.text =
                $"{LargeNumber.ToString((_workplaceSetup.MoveDuration * 2 * transferMult) + (_workplaceSetup.DropGrabDuration * 2 * delayMult) + (_workplaceSetup.RobberyDuration * robberyMult))}";
            _capacityText.text = $"{LargeNumber.ToString(_workplace.Capacity * managerCapacityMult * moneyFactor)}";
            _capacityBonusText.text =
                $"+{LargeNumber.ToString(_upgradeInfo.CapacityBonus * managerCapacityMult * moneyFactor)} ";

            _priceText.SetText(LargeNumber.ToString(_upgradeInfo.Price));

            switch (_workplace)
            {
                case Collecting:
                    // Collecting income is spread over every robbery in the location, with at
                    // least 1 to avoid dividing by zero. For example, 80 per 8 s over 3 robberies
                    // shows about 3.33/s.
                    var robberiesCount = Math.Max(1, FindObjectOfType<LocationController>().RobberiesCount);
                    _nameText.SetText(_workplacesViewSetup.StatsDialogCollectingTitle);
                    _incomeText.text = $"{LargeNumber.ToString(_workplace.Capacity * managerCapacityMult * moneyFactor / (duration * robberiesCount))}/s";
                    _incomeNextText.text = $"{LargeNumber.ToString(_upgradeInfo.CapacityBonus * managerCapacityMult * moneyFactor / (duration * robberiesCount))}/s";
                    break;
                case Delivering:
                    _nameText.SetText(_workplacesViewSetup.StatsDialogDeliveringTitle);
                    break;
                case Robbery:
                    _nameText.SetText(_workplacesViewSetup.StatsDialogNumberFormat, _workplace.Number);
                    break;
            }

            // The level line shows the current level and, in the tinted tag, how many levels the
            // selection adds.
            _levelText.SetText("LvL {0} <#62D1F2> +{1}", _workplace.Level, _upgradeInfo.LevelsCount);

            SetProgressBars();
        }

        private void SetProgressBars()
        {
            var prevWithDiamondsLevel =
                SpecialUpgradesContainer.GetPrevWithDiamonds(_workplace)?.Level ?? 0;

            var nextInfo = SpecialUpgradesContainer.GetNext(_workplace);

            // The diamond count is rebuilt on every redraw from the special levels that the
            // selection would reach.
            _resultDiamonds = 0;
            var specialLvls =
                SpecialUpgradesContainer.Get(_workplace, _workplace.Level + 1, _workplace.Level + _upgradeInfo.LevelsCount)
                    .ToArray();

            // With no special level crossed, the next special level's bonus is shown as a preview;
            // otherwise the crossed levels' bonuses are summed.
            if (specialLvls.Count() == 0)
            {
                _resultDiamonds = nextInfo?.DiamondsCountBonus ?? 0;
            }
            else
            {
                _resultDiamonds = specialLvls.Aggregate(_resultDiamonds,
                    (current, upgrade) => current + upgrade.DiamondsCountBonus);
            }


            if (nextInfo != null)
            {
                _progressBar.SetProgress((
                        _workplace.Level - prevWithDiamondsLevel) / ((float)nextInfo.Level - (float)prevWithDiamondsLevel)
                );

                var targetLevel = _workplace.Level + _upgradeInfo.LevelsCount;

                // The target level is measured in whole intervals between special levels, e.g.
                // previous 25, next 50 and target 40 give 0.6, while target 60 gives 1.4.
                var targetIntervals = (targetLevel - prevWithDiamondsLevel) /
                               ((float)nextInfo.Level - (float)prevWithDiamondsLevel);

                var crossedSpecialLvlsCount = Enumerable.Count(
                    SpecialUpgradesContainer.Get(_workplace, _workplace.Level + 1,
                        _workplace.Level + _upgradeInfo.LevelsCount));

                // Only the fractional part fills the second bar (0.6 or 0.4 above). An exact
                // multiple such as target 50 gives 0, which is shown as a full bar when levels are
                // being added.
                var nextProgress = targetIntervals % 1;

                if (nextProgress == 0 && _upgradeInfo.LevelsCount > 0)
                {
                    _nextProgressBar.SetProgress(1);
                    _withSpecialLvl = false;
                }
                else
                {
                    _nextProgressBar.SetProgress(nextProgress);
                }


                // The diamond badge appears only when a reward exists and, once a special level
                // was flagged, only when the selection actually crosses one. It is also skipped
                // when the level just before the target is the last diamond-awarding level.
                if (_resultDiamonds > 0 &&
                    (!_withSpecialLvl || crossedSpecialLvlsCount >= 1) &&
                    _workplace.Level + _upgradeInfo.LevelsCount - 1 != prevWithDiamondsLevel)
                {
                    if (crossedSpecialLvlsCount > 0)
                    {
                        // A multiplier such as "x2" shows how many special levels the selection
                        // crosses, except for single-level purchases.
                        if (_upgradeLvlCount == 1 && crossedSpecialLvlsCount > 1)
                        {
                            _progressMultiplierText.SetText("");
                        }
                        else
                        {
                            _progressMultiplierText.SetText("x" + crossedSpecialLvlsCount);
                        }
                    }
                    else
                    {
                        _progressMultiplierText.SetText("");
                    }

                    _diamondsCountText.SetText("x" + _resultDiamonds);
                    _diamond.gameObject.SetActive(true);
                }
                else
                {
                    _progressMultiplierText.SetText("");
                }
            }
            else
            {
                _progressBar.SetProgress(1);
            }

            // This final assignment decides the count text in every branch, clearing it when there
            // is no reward.
            if (_resultDiamonds > 0)
            {
                _diamondsCountText.SetText("x" + _resultDiamonds);
            }
            else
            {
                _diamondsCountText.SetText("");
            }
        }

        private void UpdateMoneyCount(double money)
        {
            // Buying needs enough money and at least one level; a Max selection that affords
            // nothing therefore stays disabled.
            if (money >= _upgradeInfo.Price && _upgradeInfo.LevelsCount > 0)
            {
                _priceText.gameObject.GetComponent<TextMeshProUGUI>().color = _startColor;
                _positiveButton.interactable = true;
                _enoughMoney = true;
                return;
            }
            
            _priceText.gameObject.GetComponent<TextMeshProUGUI>().color = Color.red;
            _positiveButton.interactable = false;
            _enoughMoney = false;
        }

        /// <summary>
        /// The diamonds are credited up front with delays that match each icon's flight. The copy
        /// spawned at step j lands after its flight duration plus j × 0.2 s, the same stagger as
        /// the spawn loop below.
        /// </summary>
        private IEnumerator MoveDiamonds()
        {
            _diamond.SetActive(true);

            _progressMultiplierText.SetText("");
            _diamondsCountText.SetText("");

            var diamondCount = _resultDiamonds;
            // The template icon stays hidden while copies fly; the last copy's callback shows it
            // again.
            _diamond.gameObject.SetActive(false);

            for (var j = 0; j < diamondCount; j++)
            {
                PlayerState.AppendDiamondsCount(1, _diamond.GetComponent<GameMovingObject>().Duration + j * 0.2f);
            }

            for (var i = 0; i < diamondCount; i++)
            {
                var index = i;
                var diamondGameObject = Instantiate(_diamond, _diamond.transform.parent,
                    false);

                diamondGameObject.SetActive(true);

                // Each copy arcs through a point halfway between the icon and the target, shifted
                // sideways by up to 2.2 units, so the copies spread out.
                diamondGameObject.GetComponent<GameMovingObject>().Move(
                    diamondGameObject.transform.position,
                    new Vector3(
                        (_diamond.transform.position.x + _diamondTarget.transform.position.x) / 2f +
                        Random.Range(-2.2f, 2.2f),
                        (_diamond.transform.position.y + _diamondTarget.transform.position.y) / 2f,
                        _diamondTarget.transform.position.z
                    ),
                    _diamondTarget.transform.position,
                    delegate(GameObject o) 
                    {
                        Destroy(diamondGameObject);
                        // Each callback keeps its own copy's index; the last copy restores the
                        // template icon.
                        if (diamondCount - 1 == index)
                        {
                            _diamond.gameObject.SetActive(true);
                        }
                    }
                );
                
                yield return new WaitForSeconds(0.2f);
            }
        }

        public void OnPositiveClicked()
        {
            if (_enoughMoney)
            {
                Context.SoundPlayer.PlaySound("buy", AudioMixerController.MasterMixerGroup.SFXCONST, 0.25f);
                // The special-level check must use the level and upgrade info from before the
                // purchase, so it runs before the buy handler.
                CheckForUpgrades();

                if (_withSpecialLvl)
                {
                    StartCoroutine(MoveDiamonds());
                }

                // The handler receives the info for the levels being bought; everything after it
                // recalculates for the workplace's new state.
                _onBuyClicked(_upgradeInfo);

                // The same level count is repeated for the next purchase, and the max calculation
                // is used when that count is zero.
                _upgradeInfo = _upgradeLvlCount > 0
                    ? GameBalance.GetCalculatedUpgradeInfo(_workplaceSetup, _workplace, _upgradeLvlCount)
                    : GameBalance.CalcMaxUpgradeInfo(_workplaceSetup, _workplace, PlayerState.GetMoneyCount());

                _upgradeLvlCount = _upgradeInfo.LevelsCount;

                UpdateMoneyCount(PlayerState.GetMoneyCount());
                UpdateDialog();
                return;
            }
            
            var mafiaDialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
            // Without enough money, a no-money dialog opens; its callback opens the premium shop.
            mafiaDialogsContainer.ShowNoMoneyDialog("no_money_title", "no_money_message", () => mafiaDialogsContainer.ShowPremShopDialog(0.32f));
        }

        /// <summary>
        /// Sets _withSpecialLvl when the selected range reaches a special level whose preceding
        /// level is not the last diamond-awarding level; OnPositiveClicked uses it to decide
        /// whether diamonds fly.
        /// </summary>
        private void CheckForUpgrades()
        {
            var prevWithDiamondsLevel =
                SpecialUpgradesContainer.GetPrevWithDiamonds(_workplace)?.Level ?? 0;

            var specialLvls =
                SpecialUpgradesContainer.Get(_workplace, _workplace.Level + 1,
                    _workplace.Level + _upgradeInfo.LevelsCount);

            _withSpecialLvl = false;
            // With no special levels in range, the flag stays false and no diamonds are animated.
            if (specialLvls == null)
            {
                return;
            }

            foreach (var specialLvl in specialLvls)
            {
                if (_workplace.Level + _upgradeInfo.LevelsCount >= specialLvl.Level &&
                    _workplace.Level + _upgradeInfo.LevelsCount - 1 != prevWithDiamondsLevel)
                {
                    _withSpecialLvl = true;
                    print(_withSpecialLvl);
                    return;
                }
            }
        }

        /// <summary>
        /// The handler receives the upgrade info of the purchase the player confirmed.
        /// </summary>
        public delegate void BuyClickHandler(CalculatedUpgradeInfo upgradeInfo);
    }
}
