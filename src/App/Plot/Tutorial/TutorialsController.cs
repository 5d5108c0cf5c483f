/*
 * Runs the first-session tutorial as a chain of steps taken in TutorialType declaration order.
 * ShowTutorial shows each step on one reused TutorialView. A step advances through the view's
 * callback, a timer, or a game message such as a bag drop or robbery purchase, and each message
 * counts only while its matching step is current. While steps are shown, the raycaster mask is
 * narrowed so only tutorial objects take clicks; the saved mask comes back at the manager and
 * upgrades steps. Once the completed flag is stored, nothing more is subscribed or shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Comics;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.Gameplay.View.Workplaces.Collecting;
using Mafia.App.Gameplay.View.Workplaces.Delivering;
using Mafia.App.Gameplay.View.Workplaces.Robbery;
using Mafia.App.Plot.Locks;
using Mafia.Library;
using Mafia.Library.Dialogs;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.App.Plot.Tutorial
{
    public class TutorialsController : MonoBehaviour
    {
        [SerializeField] private TutorialView _tutorialView;
        [SerializeField] private Physics2DRaycaster _raycaster;
        [SerializeField] private LocationController _locationController;
        [SerializeField] private GameObject _boss;
        [SerializeField] private GameObject _buyRobberyButton;
        [SerializeField] private GameObject _buyRobberyMoneyIcon;

        private TutorialView _currentTutorialView;
        private TutorialType _currentTutorialType;
        /// <summary>
        /// The mask set in the scene, read in Awake before any step narrows it, so
        /// UnlockOtherClicks can put it back.
        /// </summary>
        private int _initialEventMask;
        /// <summary>
        /// Records whether OnEnable subscribed, so OnDisable removes only what was added even if
        /// the completed flag changed in between.
        /// </summary>
        private bool _active;
        /// <summary>
        /// Set by any MANAGER_CHANGED message and never cleared, so after it the manager step is no
        /// longer re-shown when dialogs close.
        /// </summary>
        private bool _managerHired;


        private void Awake()
        {
            _initialEventMask = (int) _raycaster.eventMask;
        }

        private void Start()
        {
            // Starts automatically only once the MEET_BOSS comic has been shown. ShowTutorial is
            // public, so a step can also be started from outside.
            if (!TutorialUtils.IsTutorialCompleted() && ComicsUtils.IsComicsShown(ComicsType.MEET_BOSS))
            {
                ShowTutorial(TutorialType.START);
            }
        }

        private void OnEnable()
        {
            if (!TutorialUtils.IsTutorialCompleted())
            {
                Messenger.AddListener(MessageKeys.ROBBERY_PURCHASED, OnRobberyPurchased);
                Messenger.AddListener(MessageKeys.MANAGER_CHANGED, OnManagerHired);
                Messenger.AddListener(MessageKeys.ROBBER_BAG_DROPPED, OnRobberBagDropped);
                Messenger.AddListener(MessageKeys.COLLECTOR_BAG_DROPPED, OnCollectorBagDropped);
                Messenger.AddListener(MessageKeys.DELIVERY_MAN_BAG_DROPPED, OnDeliveryManBagDropped);
                FindObjectOfType<MafiaDialogsContainer>().AddCountChangeListener(OnActiveDialogsCountChanged);
                _active = true;
            }
        }

        private void OnDisable()
        {
            if (_active)
            {
                Messenger.RemoveListener(MessageKeys.ROBBERY_PURCHASED, OnRobberyPurchased);
                Messenger.RemoveListener(MessageKeys.MANAGER_CHANGED, OnManagerHired);
                Messenger.RemoveListener(MessageKeys.ROBBER_BAG_DROPPED, OnRobberBagDropped);
                Messenger.RemoveListener(MessageKeys.COLLECTOR_BAG_DROPPED, OnCollectorBagDropped);
                Messenger.RemoveListener(MessageKeys.DELIVERY_MAN_BAG_DROPPED, OnDeliveryManBagDropped);
                // The null-conditional call allows for no dialogs container being found when this
                // is disabled.
                FindObjectOfType<MafiaDialogsContainer>()?.RemoveCountChangeListener(OnActiveDialogsCountChanged);
            }
        }

        private void OnManagerHired()
        {
            _managerHired = true;
        }

        /// <summary>
        /// Shows the type declared right after the given one, and does nothing on the last declared
        /// type or when the next one is NONE. The enum's order is therefore the tutorial's order.
        /// It is also passed as the START callback, so tapping the bubble skips the wait.
        /// </summary>
        private void ContinueTutorialIfNeed(TutorialType type)
        {
            List<TutorialType> types = Enum.GetValues(typeof(TutorialType)).Cast<TutorialType>().ToList();
            int typeIndex = types.IndexOf(type);
            TutorialType nextType = typeIndex < types.Count - 1 ? types[typeIndex + 1] : TutorialType.NONE;
            if (nextType != TutorialType.NONE)
            {
                ShowTutorial(nextType);
            }
        }

        private void OnRobberyPurchased()
        {
            if (_currentTutorialType == TutorialType.BYU_ROBBERY)
            {
                ContinueTutorialIfNeed(_currentTutorialType);
            }
        }

        private void OnRobberBagDropped()
        {
            if (_currentTutorialType == TutorialType.CLICK_ON_ROBBER)
            {
                ContinueTutorialIfNeed(_currentTutorialType);
            }
        }

        private void OnCollectorBagDropped()
        {
            if (_currentTutorialType == TutorialType.CLICK_ON_COLLECTOR)
            {
                ContinueTutorialIfNeed(_currentTutorialType);
            }
        }

        private void OnDeliveryManBagDropped()
        {
            if (_currentTutorialType == TutorialType.CLICK_ON_DELIVERY_MAN)
            {
                ContinueTutorialIfNeed(_currentTutorialType);
            }

            // The manager step waits for delivery drops. It advances only when this location has a
            // manager purchase and the money reaches the FIRST_UPGRADE price of 10: with 8 money,
            // it waits for a later drop.
            if (_currentTutorialType == TutorialType.CLICK_ON_MANAGER)
            {
                Location location = _locationController.Location;
                if (location.ManagerPurchasesCount > 0 && PlayerState.GetMoneyCount() >= LockUtils.GetUnlockPrice(LockType.FIRST_UPGRADE))
                {
                    ContinueTutorialIfNeed(_currentTutorialType);
                }
            }
        }

        private void OnActiveDialogsCountChanged(int count)
        {
            // When the last dialog closes during the manager step without a hire, the step is
            // shown again, re-narrowing the clicks its own callback had opened.
            if (count == 0 && _currentTutorialType == TutorialType.CLICK_ON_MANAGER && !_managerHired)
            {
                Location location = _locationController.Location;
                if (location.ManagerPurchasesCount == 0)
                {
                    ShowTutorial(TutorialType.CLICK_ON_MANAGER);
                }
            }
        }

        public void ShowTutorial(TutorialType type)
        {
            if (TutorialUtils.IsTutorialCompleted())
            {
                return;
            }

            // Created once from the prefab and reused. Steps hide it with SetActive(false) and
            // never destroy it.
            if (_currentTutorialView == null)
            {
                _currentTutorialView = Instantiate(_tutorialView.gameObject).GetComponent<TutorialView>();
            }

            // Narrowed before the branch runs. BYU_ROBBERY then adds the UpperUi layer back so its
            // buy button can still be pressed.
            LockOtherClicks();
            switch (type)
            {
                case TutorialType.START:
                {
                    _currentTutorialView.Show(TutorialType.START, MafiaLocalizationKeys.TUTORIAL_START, _boss.transform, ContinueTutorialIfNeed);
                    _currentTutorialView.SetupWithoutHand();

                    // START has no hand and moves on after three seconds or on a tap, whichever
                    // comes first. ContinueDelayed checks that START is still current, so it does
                    // not advance twice.
                    StartCoroutine(ContinueDelayed(TutorialType.START));
                    break;
                }
                case TutorialType.BYU_ROBBERY:
                {
                    // Skipping branches pass straight to the next step when the game already shows
                    // the action done, and return so this call does not overwrite the type the
                    // nested call set.
                    if (_locationController.RobberiesCount > 0)
                    {
                        ContinueTutorialIfNeed(type);
                        return;
                    }

                    // Advanced only by the ROBBERY_PURCHASED message, so the callback is null and
                    // the hand swipes from the buy button to the money icon.
                    _raycaster.eventMask |= 1 << LayerMask.NameToLayer("UpperUi");
                    _currentTutorialView.Show(TutorialType.BYU_ROBBERY, MafiaLocalizationKeys.TUTORIAL_BUY_ROBBERY, _boss.transform, null);
                    _currentTutorialView.SetupSwipeHand(_buyRobberyButton.transform, _buyRobberyMoneyIcon.transform);
                    break;
                }
                case TutorialType.CLICK_ON_ROBBER:
                {
                    if (_locationController.Location.ManagerPurchasesCount > 0)
                    {
                        ContinueTutorialIfNeed(type);
                        return;
                    }

                    // The tap on the hand presses the robber for the player and hides the bubble.
                    // The step then waits for ROBBER_BAG_DROPPED.
                    RobberController robber = _locationController.FirstRobbery.FirstRobber;
                    _currentTutorialView.Show(TutorialType.CLICK_ON_ROBBER, MafiaLocalizationKeys.TUTORIAL_CLICK_ON_ROBBER, _boss.transform, _ =>
                    {
                        robber.OnPointerDown(null);
                        _currentTutorialView.gameObject.SetActive(false);
                    });
                    _currentTutorialView.SetupClickHand(robber.transform);
                    break;
                }
                case TutorialType.CLICK_ON_COLLECTOR:
                {
                    if (_locationController.Location.ManagerPurchasesCount > 0)
                    {
                        ContinueTutorialIfNeed(type);
                        return;
                    }

                    CollectorController collector = _locationController.CollectingController.FirstCollector;
                    _currentTutorialView.Show(TutorialType.CLICK_ON_COLLECTOR, MafiaLocalizationKeys.TUTORIAL_CLICK_ON_COLLECTOR, _boss.transform, _ =>
                    {
                        collector.OnPointerDown(null);
                        _currentTutorialView.gameObject.SetActive(false);
                    });
                    _currentTutorialView.SetupClickHand(collector.transform);
                    break;
                }
                case TutorialType.CLICK_ON_DELIVERY_MAN:
                {
                    if (_locationController.Location.ManagerPurchasesCount > 0)
                    {
                        ContinueTutorialIfNeed(type);
                        return;
                    }

                    DeliveryManController deliveringMan = _locationController.DeliveringController.FirstDeliveringMan;
                    _currentTutorialView.Show(TutorialType.CLICK_ON_DELIVERY_MAN, MafiaLocalizationKeys.TUTORIAL_CLICK_ON_DELIVERY_MAN, _boss.transform, _ =>
                    {
                        deliveringMan.OnPointerDown(null);
                        _currentTutorialView.gameObject.SetActive(false);
                    });
                    _currentTutorialView.SetupClickHand(deliveringMan.transform);
                    break;
                }
                case TutorialType.CLICK_ON_MANAGER:
                {
                    if (_locationController.Location.ManagerPurchasesCount > 0)
                    {
                        ContinueTutorialIfNeed(type);
                        return;
                    }

                    _currentTutorialView.Show(TutorialType.CLICK_ON_MANAGER, MafiaLocalizationKeys.TUTORIAL_CLICK_ON_MANAGER, _boss.transform, _ =>
                    {
                        // Clicks reopen so the manager dialog can be used. If it closes without a
                        // hire, OnActiveDialogsCountChanged shows this step again.
                        _locationController.FirstRobbery.ManagerView.OnManagerClicked();
                        _currentTutorialView.gameObject.SetActive(false);
                        UnlockOtherClicks();
                    });
                    _currentTutorialView.SetupClickHand(_locationController.FirstRobbery.ManagerView.transform);
                    break;
                }
                case TutorialType.CLICK_ON_UPGRADES:
                {
                    _currentTutorialView.Show(TutorialType.CLICK_ON_UPGRADES, MafiaLocalizationKeys.TUTORIAL_CLICK_ON_UPGRADES, _boss.transform, _ =>
                    {
                        _locationController.FirstRobbery.ShowUpgradesDialog();
                        _currentTutorialView.gameObject.SetActive(false);
                        // Once stored, ShowTutorial returns at once and the next OnEnable
                        // subscribes to nothing. The current subscriptions stay until OnDisable.
                        TutorialUtils.SetTutorialCompleted(true);
                        UnlockOtherClicks();
                        AnalyticsUtils.SendTutorialCompleted();
                    });
                    _currentTutorialView.SetupClickHand(_locationController.FirstRobbery.UpgradeView.transform);
                    break;
                }
                default:
                    // NONE and any unlisted type throw here.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // Reached only by branches that set up a step. The skip paths have returned already,
            // so the type set by the nested call stays current.
            _currentTutorialView.gameObject.SetActive(true);
            _currentTutorialType = type;
        }

        private void LockOtherClicks()
        {
            _raycaster.eventMask = 0;
            // After this, this raycaster passes clicks only to objects on the Tutorial layer.
            _raycaster.eventMask = 1 << LayerMask.NameToLayer("Tutorial");
        }

        private void UnlockOtherClicks()
        {
            _raycaster.eventMask = _initialEventMask;
        }

        /// <summary>
        /// Waits three seconds of scaled time, then advances only if the given step is still the
        /// current one.
        /// </summary>
        private IEnumerator ContinueDelayed(TutorialType type)
        {
            yield return new WaitForSeconds(3f);
            if (_currentTutorialType == type)
            {
                ContinueTutorialIfNeed(type);
            }
        }
    }
}
