/*
 * Runs bonuses for one location. A location-wide bonus overrides every workplace, and otherwise
 * each workplace may hold its own. Init must run before AddWorkplaceController and
 * SetLocationBonus, since both read the loaded location state. The player first picks a bonus
 * (SetWaitingBonus), which highlights valid targets, and then clicks a target to apply it.
 * Replacing running bonuses asks for confirmation first; on confirm, the old ones are paused with
 * their remaining time saved, and the apply is retried. Update ends bonuses whose time has run out
 * and cancels the pick on a tap away from any bonus button.
 */
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.Library;
using static Mafia.Library.Common.Context;
using Mafia.Library.Dialogs;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Bonuses {
    public class BonusesController : MonoBehaviour {
        [SerializeField] private BonusView _locationBonusView;

        /// <summary>
        /// Every registered workplace; the controller pushes bonus and highlight state to all of
        /// them.
        /// </summary>
        private readonly List<WorkplaceController> _workplaceControllers = new List<WorkplaceController>();
        /// <summary>
        /// Running workplace bonuses. Entries are not loaded here while a location bonus exists.
        /// </summary>
        private readonly List<Bonus> _activeBonuses = new List<Bonus>();
        
        private Location _location;
        /// <summary>
        /// When set, every workplace shows this bonus, and no workplace bonus can be applied.
        /// </summary>
        private Bonus _locationBonus;
        /// <summary>
        /// Bonus picked by the player but not yet placed on a target.
        /// </summary>
        private Bonus _waitingBonus;
        /// <summary>
        /// World-space press point, compared with the release point to tell a tap from a drag.
        /// </summary>
        private Vector2 _touchDownPoint;
        private Camera _camera;

        private void Start() {
            _camera = Camera.main;
        }

        public void Init(Location location) {
            _location = location;
            // Loads whatever bonus is stored for the location, which may be null.
            _locationBonus = MafiaContext.DataHelper.GetBonus(location);

            _locationBonusView.SetBonus(_locationBonus);
            _locationBonusView.SetClickHandler(OnLocationBonusClicked);
        }

        /// <summary>
        /// With a location bonus present, the workplace's own stored bonus is neither loaded nor
        /// tracked.
        /// </summary>
        public void AddWorkplaceController(WorkplaceController workplaceController) {
            if (_locationBonus != null) {
                workplaceController.SetBonus(_locationBonus);
            } else {
                var bonus = MafiaContext.DataHelper.GetBonus(workplaceController.Workplace);
                if (bonus != null) {
                    _activeBonuses.Add(bonus);
                }
                workplaceController.SetBonus(bonus);
            }
            workplaceController.SetBonusClickListener(OnWorkplaceBonusClicked);
            _workplaceControllers.Add(workplaceController);
        }

        public bool HasActiveBonuses() {
            return _locationBonus != null || _activeBonuses.Count > 0;
        }
        
        /// <summary>
        /// A location bonus highlights only the location view, while a workplace bonus highlights
        /// every workplace. Any other place type throws.
        /// </summary>
        public void SetWaitingBonus(Bonus bonus) {
            _waitingBonus = bonus;
            switch (bonus.PlaceType) {
                case BonusPlaceType.Location: {
                    _locationBonusView.SetWaiting(true);
                    foreach (var workplaceController in _workplaceControllers) {
                        workplaceController.SetWaitingForBonus(false);
                    }
                    break;
                }
                
                case BonusPlaceType.Workplace: {
                    _locationBonusView.SetWaiting(false);
                    foreach (var workplaceController in _workplaceControllers) {
                        workplaceController.SetWaitingForBonus(true);
                    }
                    break;
                }
                
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        public void CancelWaitingBonus() {
            _waitingBonus = null;
            _locationBonusView.SetWaiting(false);
            foreach (var workplaceController in _workplaceControllers) {
                workplaceController.SetWaitingForBonus(false);
            }
        }

        public void SetLocationBonus(Bonus bonus) {
            // Applying over running bonuses only opens a confirmation dialog. On confirm,
            // everything is paused and this method runs again with the lists now cleared. Passing
            // null skips the dialog and clears the location bonus.
            if (bonus != null && (_activeBonuses.Count > 0 || _locationBonus != null)) {
                var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                dialogsContainer.ShowTwoButtonsDialog("BonusesController_unset_bonuses_dialog_title",
                    "BonusesController_unset_bonuses_dialog_message", () => {
                        if (_locationBonus != null) {
                            UnsetBonus(_locationBonus);
                        }

                        // Goes in reverse because UnsetBonus can remove entries from
                        // _activeBonuses.
                        for (var i = _activeBonuses.Count - 1; i >= 0; i--) {
                            var currBonus = _activeBonuses[i];
                            UnsetBonus(currBonus);
                        }
                        SetLocationBonus(bonus);
                    });
                return;
            }

            _locationBonus = bonus;
            _location.BonusId = bonus?.Id ?? 0;
            MafiaContext.DataHelper.Set(_location);
            // A zero StartTime marks a fresh or paused bonus, so its clock restarts now with its
            // remaining Duration. For example, a 10-minute bonus paused after 4 minutes ends 6
            // minutes after being reapplied. A bonus that starts here is reported as used.
            if (bonus != null && bonus.StartTime == 0) {
                bonus.StartTime = System.DateTime.UtcNow.Ticks;
                MafiaContext.DataHelper.Set(bonus);
                Messenger.Broadcast("MessageKeys_bonus_used", new Bundle().Set("MessageKeys_bonus_value", bonus));
            }
            foreach (var workplaceController in _workplaceControllers) {
                workplaceController.SetBonus(_locationBonus);
            }
            _locationBonusView.SetBonus(bonus);
        }

        private void SetWorkplaceBonus(Bonus bonus, WorkplaceController workplaceController) {
            // Confirmation is needed when this workplace already has a bonus or a location bonus
            // is running. On confirm, both are paused (the workplace's own bonus is found in
            // _activeBonuses by id), and the apply is retried.
            if (bonus != null && (workplaceController.Workplace.BonusId > 0 || _locationBonus != null)) {
                var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                dialogsContainer.ShowTwoButtonsDialog("BonusesController_unset_bonuses_dialog_title",
                    "BonusesController_unset_bonuses_dialog_message", () => {
                        if (_locationBonus != null) {
                            UnsetBonus(_locationBonus);
                        }
                        if (workplaceController.Workplace.BonusId > 0) {
                            UnsetBonus(_activeBonuses.First(b => b.Id == workplaceController.Workplace.BonusId));
                        }
                        SetWorkplaceBonus(bonus, workplaceController);
                    });
                return;
            }

            // While a location bonus runs, nothing changes here, not even a clear. A workplace
            // that already has a bonus can only be cleared by passing null.
            if (_locationBonus != null || (workplaceController.Workplace.BonusId > 0 && bonus != null)) {
                return;
            }
            if (bonus != null) {
                _activeBonuses.Add(bonus);
            }
            if (bonus != null && bonus.StartTime == 0) {
                bonus.StartTime = System.DateTime.UtcNow.Ticks;
                MafiaContext.DataHelper.Set(bonus);
                Messenger.Broadcast("MessageKeys_bonus_used", new Bundle().Set("MessageKeys_bonus_value", bonus));
            }
            // Zero marks the workplace as having no bonus.
            workplaceController.Workplace.BonusId = bonus?.Id ?? 0;
            MafiaContext.DataHelper.Set(workplaceController.Workplace);
            workplaceController.SetBonus(bonus);
        }

        /// <summary>
        /// Pauses a bonus by turning its absolute end into remaining time.
        /// </summary>
        private void UnsetBonus(Bonus bonus) {
            if (bonus == null) {
                return;
            }

            var currTicks = System.DateTime.UtcNow.Ticks;
            // For example, StartTime T with Duration 6000 ticks, paused at T+2000, leaves Duration
            // 4000. A bonus already past its end gets zero or less and is deleted instead of
            // saved.
            bonus.Duration = bonus.StartTime + bonus.Duration - currTicks;
            bonus.StartTime = 0;
            if (bonus.Duration > 0) {
                MafiaContext.DataHelper.Set(bonus);
            } else {
                MafiaContext.DataHelper.Delete(bonus);
            }
            if (bonus == _locationBonus) {
                SetLocationBonus(null);
            } else if (_activeBonuses.Contains(bonus) && bonus.StartTime + bonus.Duration < currTicks) {
                SetWorkplaceBonus(null, _workplaceControllers.First(controller => controller.Workplace.BonusId == bonus.Id));
                _activeBonuses.Remove(bonus);
            }
        }
        
        /// <summary>
        /// Pauses every running bonus, saving each one's remaining time. The loop is reversed
        /// because UnsetBonus removes list entries.
        /// </summary>
        public void UnsetAllBonuses() {
            if (_locationBonus != null) {
                UnsetBonus(_locationBonus);
            }

            for (var i = _activeBonuses.Count - 1; i >= 0; i--) {
                var currBonus = _activeBonuses[i];
                UnsetBonus(currBonus);
            }
        }

        private void OnLocationBonusClicked() {
            if (_waitingBonus == null) {
                return;
            }
            // The bonus is reported as used when it starts, which a running bonus delays until the
            // player confirms.
            _locationBonusView.SetWaiting(false);
            SetLocationBonus(_waitingBonus);
            _waitingBonus = null;
            SoundPlayer.PlaySound("bonus_using", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
        }

        private void OnWorkplaceBonusClicked(Workplace workplace) {
            if (_waitingBonus == null) {
                return;
            }
            // First throws InvalidOperationException if the clicked workplace was never
            // registered. The highlights are cleared afterwards because SetWorkplaceBonus does not
            // clear them.
            SetWorkplaceBonus(_waitingBonus, _workplaceControllers.First(controller => controller.Workplace == workplace));
            _waitingBonus = null;
            foreach (var workplaceController in _workplaceControllers) {
                workplaceController.SetWaitingForBonus(false);
            }
            SoundPlayer.PlaySound("bonus_using", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
        }

        /// <summary>
        /// Checks expiry first and then handles taps for a pending bonus. Workplace bonuses are
        /// checked only in frames where the location bonus does not expire.
        /// </summary>
        private void Update() {
            var currTicks = System.DateTime.UtcNow.Ticks;
            if (_locationBonus != null && _locationBonus.StartTime + _locationBonus.Duration < currTicks) {
                MafiaContext.DataHelper.Delete(_locationBonus);
                SetLocationBonus(null);
                AchievementsUtils.OnBonusUsed();
            } else {
                // Reverse loop because expired entries are removed by index.
                for (int i = _activeBonuses.Count - 1; i >= 0; i--) {
                    var bonus = _activeBonuses[i];
                    if (bonus.StartTime + bonus.Duration < currTicks) {
                        // The workplace is looked up by BonusId before SetWorkplaceBonus resets
                        // that id to 0.
                        SetWorkplaceBonus(null, _workplaceControllers.First(controller => controller.Workplace.BonusId == bonus.Id));
                        _activeBonuses.RemoveAt(i);
                        MafiaContext.DataHelper.Delete(bonus);
                        AchievementsUtils.OnBonusUsed();
                    }
                }
            }

            // A press and release less than 0.1 world units apart counts as a tap, so dragging
            // keeps the bonus pick alive.
            if (_waitingBonus != null) {
                if (Input.GetMouseButtonDown(0)) {
                    _touchDownPoint = _camera.ScreenToWorldPoint(Input.mousePosition);
                } else if(Input.GetMouseButtonUp(0)) {
                    var currPoint = _camera.ScreenToWorldPoint(Input.mousePosition);
                    if (Vector2.Distance(_touchDownPoint, currPoint) < 0.1f) {
                        var hit = Physics2D.Raycast(currPoint, Vector3.back);
                        // A tap that hits nothing, or hits an object not tagged BonusButton,
                        // cancels the pick.
                        if (hit.collider == null || !"BonusButton".Equals(hit.collider?.gameObject.tag)) {
                            CancelWaitingBonus();
                        }
                    }
                }
            }
        }
    }
}
