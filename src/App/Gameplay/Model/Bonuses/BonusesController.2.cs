using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.Library.Common.Context;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Bonuses
{
    /// <summary>
    /// Keeps either one location-wide bonus or per-workplace bonuses, never both at once; only one
    /// bonus waits for a target tap at a time.
    /// </summary>
    public class BonusesController : MonoBehaviour
    {
        [SerializeField] private BonusView _locationBonusView;
        
        private Location                  _location;
        private Bonus                     _locationBonus;
        private Bonus                     _waitingBonus;
        private Vector2                   _touchDownPoint;
        private Camera                    _camera;
        private readonly List<WorkplaceController> _workplaceControllers        = new List<WorkplaceController>();
        private readonly List<Bonus>      _activeBonuses         = new List<Bonus>();

        private void Start()
        {
            _camera = Camera.main;
        }

        public void Init(Location location)
        {
            _location = location;
            _locationBonus = MafiaContext.DataHelper.GetBonus(location);
            _locationBonusView.SetBonus(_locationBonus);
            _locationBonusView.SetClickHandler(OnLocationBonusClicked);
        }

        public void AddWorkplaceController(WorkplaceController workplaceController)
        {
            // A location bonus overrides any stored workplace bonus for display; the workplace's
            // own bonus is not loaded into the active list then.
            if (_locationBonus != null)
            {
                workplaceController.SetBonus(_locationBonus);
            }
            else
            {
                Bonus bonus = MafiaContext.DataHelper.GetBonus(workplaceController.Workplace);
                if (bonus != null)
                    _activeBonuses.Add(bonus);
                
                workplaceController.SetBonus(bonus);
            }
            workplaceController.SetBonusClickListener(OnWorkplaceBonusClicked);
            _workplaceControllers.Add(workplaceController);
        }

        public bool HasActiveBonuses()
        {
            return _locationBonus != null || _activeBonuses.Count > 0;
        }
        
        /// <summary>
        /// Highlights only the targets the bonus's place type can go to; other place types throw.
        /// </summary>
        public void SetWaitingBonus(Bonus bonus)
        {
            _waitingBonus = bonus;
            switch (bonus.PlaceType)
            {
                case BonusPlaceType.Location:
                    _locationBonusView.SetWaiting(true);
                    foreach (var controller in _workplaceControllers)
                    {
                        controller.SetWaitingForBonus(false);
                    }
                    break;
                case BonusPlaceType.Workplace:
                    _locationBonusView.SetWaiting(false);
                    foreach (var controller in _workplaceControllers)
                    {
                        controller.SetWaitingForBonus(true);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void CancelWaitingBonus()
        {
            _waitingBonus = null;
            _locationBonusView.SetWaiting(false);
            foreach (var controller in _workplaceControllers)
            {
                controller.SetWaitingForBonus(false);
            }
        }

        public void SetLocationBonus(Bonus bonus)
        {
            // Applying over any running bonus first asks the player; on confirm every running
            // bonus is paused and this method is called again with nothing left to block it.
            if (bonus != null && (_activeBonuses.Count > 0 || _locationBonus != null))
            {
                FindObjectOfType<MafiaDialogsContainer>().ShowTwoButtonsDialog(
                    "BonusesController_unset_bonuses_dialog_title",
                    "BonusesController_unset_bonuses_dialog_message",
                    () =>
                    {
                        if (_locationBonus != null)
                        {
                            UnsetBonus(_locationBonus);
                        }

                        // Walks backwards because UnsetBonus can remove entries from
                        // _activeBonuses while looping.
                        for (var i = _activeBonuses.Count - 1; i >= 0; i--)
                        {
                            Bonus b = _activeBonuses[i];
                            UnsetBonus(b);
                        }

                        SetLocationBonus(bonus);
                    },
                    null
                );

                return;
            }
            
            _locationBonus = bonus;
            // BonusId 0 marks the location as having no bonus, so clearing persists the same way
            // as setting.
            _location.BonusId = bonus?.Id ?? 0;
            MafiaContext.DataHelper.Set(_location);
            // StartTime 0 means not yet running; a paused bonus keeps its remaining Duration and
            // restarts from now instead of from its old start.
            if (bonus != null && bonus.StartTime == 0)
            {
                bonus.StartTime = DateTime.UtcNow.Ticks;
                MafiaContext.DataHelper.Set(bonus);
            }
            foreach (var controller in _workplaceControllers)
            {
                controller.SetBonus(_locationBonus);
            }
            _locationBonusView.SetBonus(bonus);
        }

        private void SetWorkplaceBonus(Bonus bonus, WorkplaceController workplaceController)
        {
            if (bonus != null && ((workplaceController.Workplace.BonusId > 0) || _locationBonus != null))
            {
                FindObjectOfType<MafiaDialogsContainer>().ShowTwoButtonsDialog(
                    "BonusesController_unset_bonuses_dialog_title",
                    "BonusesController_unset_bonuses_dialog_message",
                    () =>
                    {
                        if (_locationBonus != null)
                        {
                            UnsetBonus(_locationBonus);
                        }

                        if (workplaceController.Workplace.BonusId > 0)
                        {
                            UnsetBonus(_activeBonuses.First(b => b.Id == workplaceController.Workplace.BonusId));
                        }

                        SetWorkplaceBonus(bonus, workplaceController);
                    },
                    null
                );

                return;
            }
            
            // Guards the non-dialog path: a workplace bonus is never stacked under a location
            // bonus or onto a workplace that already has one.
            if (_locationBonus != null || (workplaceController.Workplace.BonusId > 0 && bonus != null))
                return;
            
            if (bonus != null)
                _activeBonuses.Add(bonus);
            
            if (bonus != null && bonus.StartTime == 0)
            {
                bonus.StartTime = DateTime.UtcNow.Ticks;
                MafiaContext.DataHelper.Set(bonus);
            }
            workplaceController.Workplace.BonusId = bonus?.Id ?? 0;
            MafiaContext.DataHelper.Set(workplaceController.Workplace);
            workplaceController.SetBonus(bonus);
        }

        private void UnsetBonus(Bonus bonus)
        {
            if(bonus == null)
                return;
            long currentTime = DateTime.UtcNow.Ticks;
            // Turns the absolute end time into remaining time, e.g. start 100, duration 50, now
            // 120 leaves 30 ticks to resume later.
            bonus.Duration = bonus.StartTime + bonus.Duration - currentTime;
            bonus.StartTime = 0;
            // A bonus with no time left is deleted rather than saved as paused.
            if (bonus.Duration > 0)
            {
                MafiaContext.DataHelper.Set(bonus);
            }
            else
            {
                MafiaContext.DataHelper.Delete(bonus);
            }

            if (bonus == _locationBonus)
            {
                SetLocationBonus(null);
                return;
            }

            // StartTime is already 0 here, so the check compares remaining Duration against the
            // current tick count.
            if (_activeBonuses.Contains(bonus) && bonus.StartTime + bonus.Duration < currentTime)
            {
                // Passing null clears the workplace's BonusId and view, which lets a new bonus be
                // applied there.
                SetWorkplaceBonus(null, _workplaceControllers.First(controller => controller.Workplace.BonusId == bonus.Id));
                _activeBonuses.Remove(bonus);
            }
        }
        
        public void UnsetAllBonuses()
        {
            if (_locationBonus != null)
            {
                UnsetBonus(_locationBonus);
            }
            
            for (var i = _activeBonuses.Count - 1; i >= 0; i--)
            {
                Bonus b = _activeBonuses[i];
                UnsetBonus(b);
            }
        }

        private void OnLocationBonusClicked()
        {
            if(_waitingBonus == null)
                return;
            
            _locationBonusView.SetWaiting(false);
            SetLocationBonus(_waitingBonus);
            // Cleared after the call because SetLocationBonus may only show a dialog and still
            // needs the bonus captured in its callback.
            _waitingBonus = null;
            SoundPlayer.PlaySound("bonus_using", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
        }

        private void OnWorkplaceBonusClicked(Workplace workplace)
        {
            if(_waitingBonus == null)
                return;
            
            SetWorkplaceBonus(_waitingBonus, _workplaceControllers.First(controller => controller.Workplace == workplace));
            _waitingBonus = null;
            foreach (var controller in _workplaceControllers)
            {
                controller.SetWaitingForBonus(false);
            }
            SoundPlayer.PlaySound("bonus_using", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
        }

        private void Update()
        {
            long currentTime = DateTime.UtcNow.Ticks;
            // Location and workplace bonuses are exclusive, so workplace expiry is only checked
            // when no location bonus expires this frame.
            if (_locationBonus != null && _locationBonus.StartTime + _locationBonus.Duration < currentTime)
            {
                MafiaContext.DataHelper.Delete(_locationBonus);
                SetLocationBonus(null);
                AchievementsUtils.OnBonusUsed();
            }
            else
            {
                // Backwards so RemoveAt(i) does not skip the next bonus.
                for (var i = _activeBonuses.Count - 1; i >= 0; i--)
                {
                    Bonus bonus = _activeBonuses[i];
                    if (bonus.StartTime + bonus.Duration < currentTime)
                    {
                        // Clear the workplace before removing from the list so the lookup by
                        // BonusId still finds its controller.
                        SetWorkplaceBonus(null, _workplaceControllers.First(controller => controller.Workplace.BonusId == bonus.Id));
                        _activeBonuses.RemoveAt(i);
                        MafiaContext.DataHelper.Delete(bonus);
                        // Only bonuses that ran out count as used; paused ones do not.
                        AchievementsUtils.OnBonusUsed();
                    }
                }
            }
            if (_waitingBonus != null)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    _touchDownPoint = _camera.ScreenToWorldPoint(Input.mousePosition);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    Vector3 touchUpPoint = _camera.ScreenToWorldPoint(Input.mousePosition);
                    // Treats a press and release closer than 0.1 world units as a tap; longer
                    // moves are drags and keep the waiting bonus.
                    if (Vector2.Distance(_touchDownPoint, touchUpPoint) < 0.1f)
                    {
                        var raycast = Physics2D.Raycast(touchUpPoint, Vector3.back);
                        // A tap anywhere except on a collider tagged BonusButton cancels the
                        // pending bonus.
                        if (raycast.collider == null || !"BonusButton".Equals(raycast.collider?.gameObject.tag))
                        {
                            CancelWaitingBonus();
                        }
                    }
                }
            }
        }
    }
}
