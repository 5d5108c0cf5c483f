/*
 * Runs one collector worker that carries money from robbery floors up to a delivery point. Move
 * builds a linear DOTween path from the delivery point through each floor's elevator point. At
 * each floor OnPointReached pauses it, and ContinueMove either plays on or, once no later floor
 * holds money, turns back and grabs money floor by floor until capacity. When the tween rewinds to
 * the top, the load is dropped and reported through the move-completed handler, and another trip
 * may start if a manager is set. Manager and bonus values scale capacity, timings, paid money and
 * playback speed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.View.Workplaces.Robbery;
using Mafia.Library;
using Mafia.Library.Common;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable 649

namespace Mafia.App.Gameplay.View.Workplaces.Collecting
{
    public class CollectorController : MonoBehaviour, IWorkerController, IPointerDownHandler
    {
        [SerializeField] private SkeletonAnimation _skeletonAnimation;
        [SerializeField] private TextMeshPro _loadText;
        [SerializeField] private GameObject _moneyIcon;
        [SerializeField] private Transform _dropPosition;
        [SerializeField] private String[] _bagSlots;
        [SerializeField] private String _carriedBagSlot;

        /// <summary>
        /// Floors the collector serves, in path order; each trip works on a snapshot of this list.
        /// </summary>
        private readonly List<RobberyController> _wayPoints = new List<RobberyController>();
        private Tweener _elevatorTweener;
        private Attachment _bagAttachment;
        private Transform _deliveringElevatorPoint;

        private WorkplaceSetup _setup;
        private Workplace _workplace;
        private Manager _manager;
        private Bonus _bonus;
        /// <summary>
        /// Receives the money delivered per trip, already multiplied by the additional-money rate.
        /// </summary>
        private Action<double> _onMoveCompleted;
        private float _stepDuration;
        private List<RobberyController> _moveWayPoints;
        /// <summary>
        /// _isBack is set once the trip has turned around and grabs are allowed; _inTransit blocks
        /// a second trip until the current one finishes at the top.
        /// </summary>
        private bool _isBack;
        private bool _inTransit;
        private double _moveCapacity;
        private double _load;
        private int _speedRate;
        private float _dropGrabManagerRate;
        private float _loadManagerRate;
        private float _moveManagerRate;
        private float _enterprisingManagerRate;
        private float _dropGrabDuration;

        public Transform DropPosition => _dropPosition;

        /// <summary>
        /// Resets all four rates to 1, then raises or lowers the one matching the manager's bonus
        /// type; with no manager the worker also stops moving on its own. A value of 0.2 makes
        /// Capacity 1.2, BagActionBonus and Moving 0.8 (shorter), and AdditionalMoney 1.2. These
        /// rates only reach the durations at the next UpdateTimeScale.
        /// </summary>
        public void SetManager(Manager manager)
        {
            _manager = manager;
            _loadManagerRate = 1f;
            _dropGrabManagerRate = 1f;
            _moveManagerRate = 1f;
            _enterprisingManagerRate = 1f;

            if (_manager == null)
            {
                return;
            }

            switch (_manager.BonusType)
            {
                case ManagerBonusType.Capacity:
                    _loadManagerRate = 1f + _manager.BonusValue;
                    break;
                case ManagerBonusType.BagActionBonus:
                    _dropGrabManagerRate = 1f - _manager.BonusValue;
                    break;
                case ManagerBonusType.Moving:
                    _moveManagerRate = 1f - _manager.BonusValue;
                    break;
                case ManagerBonusType.AdditionalMoney:
                    _enterprisingManagerRate = 1f + _manager.BonusValue;
                    break;
            }
        }

        /// <summary>
        /// Doubles both animation and tween speed when enabled, on top of any bonus speed ratio.
        /// </summary>
        public void SetSpeedUp(bool speedUpEnabled)
        {
            if (speedUpEnabled)
            {
                _speedRate = 2;
            }
            else
            {
                _speedRate = 1;
            }

            UpdateTimeScale();
        }

        private void Awake()
        {
            _speedRate = 1;
            _skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        }

        private void OnEnable()
        {
            Messenger.AddListener(MessageKeys.ROBBER_BAG_DROPPED, StartMove);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.ROBBER_BAG_DROPPED, StartMove);
        }

        private void Start()
        {
            HideBag();
            ResetLoad();
        }

        public void Setup(WorkplaceSetup setup, Workplace workplace)
        {
            _setup = setup;
            _workplace = workplace;

            UpdateTimeScale();
        }

        public void SetBonus(Bonus bonus)
        {
            _bonus = bonus;

            UpdateTimeScale();
        }

        /// <summary>
        /// Reads _setup, so Setup must have run before SetSpeedUp or SetBonus; rates not yet set by
        /// SetManager count as 0 here. Step duration is one move plus half a drop or grab:
        /// MoveDuration 1, rate 1 and drop 0.5 give (2 + 0.5) / 2 = 1.25. Tweens already running on
        /// this transform pick up the new speed at once.
        /// </summary>
        private void UpdateTimeScale()
        {
            _dropGrabDuration = _setup.DropGrabDuration * _dropGrabManagerRate;
            _stepDuration = (_setup.MoveDuration * _moveManagerRate * 2 + _dropGrabDuration) / 2;

            if (_bonus != null)
            {
                _skeletonAnimation.timeScale = _bonus.SpeedRatio * _speedRate;

                var activeTweens = DOTween.TweensByTarget(transform);
                if (activeTweens != null)
                {
                    foreach (var tween in activeTweens)
                    {
                        tween.timeScale = _bonus.SpeedRatio * _speedRate;
                    }
                }
            }
            else
            {
                _skeletonAnimation.timeScale = 1f * _speedRate;
                var activeTweens = DOTween.TweensByTarget(transform);
                if (activeTweens != null)
                {
                    foreach (var tween in activeTweens)
                    {
                        tween.timeScale = 1f * _speedRate;
                    }
                }
            }
        }

        public void SetMoveCompletedHandler(Action<double> onMoveCompleted)
        {
            _onMoveCompleted = onMoveCompleted;
        }

        /// <summary>
        /// Places the collector at the delivery point and tries to start a trip with the new
        /// floors.
        /// </summary>
        public void SetPoints(Transform deliveringPoint, List<RobberyController> wayPoints)
        {
            _deliveringElevatorPoint = deliveringPoint;
            _wayPoints.Clear();
            _wayPoints.AddRange(wayPoints);
            transform.position = _deliveringElevatorPoint.position;

            StartMove();
        }

        public void AddWayPoint(RobberyController wayPoint)
        {
            _wayPoints.Add(wayPoint);

            StartMove();
        }

        /// <summary>
        /// Automatic trips need a manager and at least one floor with bag money; StartMove applies
        /// the same check when a robber drops a bag.
        /// </summary>
        public void MakeMove(bool withRandom)
        {
            if (_manager == null)
            {
                return;
            }

            if (_wayPoints.Any(controller => controller.HasBagMoney()))
            {
                Move();
            }
        }

        private void StartMove()
        {
            if (_manager == null)
            {
                return;
            }

            if (_wayPoints.Any(controller => controller.HasBagMoney()))
            {
                Move();
            }
        }

        /// <summary>
        /// A tap starts a trip without the manager check, but it is still refused while a trip is
        /// under way.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Move();
        }

        private void Move()
        {
            if (_inTransit || _wayPoints.Count == 0)
            {
                return;
            }

            _isBack = false;
            _inTransit = true;
            // Capacity is shared among workers: capacity 100, rate 1.2, 2 workers and a bonus
            // ratio of 1.5 give 100 * 1.2 / 2 * 1.5 = 90.
            _moveCapacity = _workplace.Capacity * _loadManagerRate / _workplace.WorkersCount *
                            (_bonus?.CapacityRatio ?? 1);

            // Copying keeps waypoint indices fixed even if AddWayPoint grows the list mid-trip.
            _moveWayPoints = new List<RobberyController>(_wayPoints);

            var path = _moveWayPoints.Select(rc => rc.ElevatorPoint.transform.position).ToList();
            // The delivery point is index 0, so path index n maps to _moveWayPoints[n - 1].
            path.Insert(0, _deliveringElevatorPoint.transform.position);

            // With a step of 1.25, a drop of 0.5 and three path points, this is 1.25 * 2 - 0.5 /
            // 3, about 2.33.
            var duration = _stepDuration * (path.Count - 1) - _setup.DropGrabDuration * _dropGrabManagerRate / path.Count;
            
            // The last trip's tween, kept alive for its return leg, is no longer needed.
            _elevatorTweener?.Kill();
            _elevatorTweener = transform.DOPath(path.ToArray(), duration, PathType.Linear)
                .OnWaypointChange(OnPointReached)
                .OnRewind(() =>
                {
                    if (_load > 0)
                    {
                        switch (_workplace.LocationType)
                        {
                            case LocationType.City:
                                PlaySoundInPosition("gold_down", 0.15f);
                                break;
                            case LocationType.Village:
                                PlaySoundInPosition("gold_down_wood", 0.15f);
                                break;
                            case LocationType.Bank:
                                PlaySoundInPosition("gold_down", 0.15f);
                                break;
                        }

                        var entry = _skeletonAnimation.AnimationState.SetAnimation(0, "drop", false);
                        // Stretches the drop animation to last exactly the drop duration: a
                        // 1-second clip with a 0.5 drop plays at speed 2.
                        entry.TimeScale = entry.Animation.Duration / _dropGrabDuration;
                        entry.Complete += (a) =>
                        {
                            if (_workplace.LocationType == LocationType.Bank)
                            {
                                var animationHandle = _skeletonAnimation.AnimationState.SetAnimation(0, "bag_get", false);
                                animationHandle.Complete += (b) =>
                                {
                                    _skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
                                };
                                
                            }
                            else
                            {
                                _skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
                            }

                            // The trip state is cleared before MakeMove, so the next trip is not
                            // refused as still in transit.
                            _onMoveCompleted(_load * _enterprisingManagerRate);
                            ResetLoad();
                            HideBag();
                            _isBack = false;
                            _inTransit = false;
                            Messenger.Broadcast(MessageKeys.COLLECTOR_BAG_DROPPED, null);
                            MakeMove(false);
                        };

                        if (_carriedBagSlot != "")
                        {
                            _skeletonAnimation.Skeleton.FindSlot(_carriedBagSlot).A = 0;
                        }
                    }
                    else
                    {
                        // Nothing was grabbed, so the trip ends without the drop animation or the
                        // bag-dropped broadcast.
                        _skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
                        ResetLoad();
                        _isBack = false;
                        _inTransit = false;
                        MakeMove(false);
                    }
                });
            _elevatorTweener.timeScale = (_bonus?.SpeedRatio ?? 1f) * _speedRate;
            _elevatorTweener.SetAutoKill(false);
            // The path is linear in both shape and speed, so each segment's time is proportional
            // to its length.
            _elevatorTweener.SetEase(Ease.Linear);

            HideBag();
            // In the bank the walk animations are skipped, here and in ContinueMove.
            if (_workplace.LocationType != LocationType.Bank)
            {
                _skeletonAnimation.AnimationState.SetAnimation(0, "walk_down", true);
            }
        }

        private void HideBag()
        {
            foreach (var slotName in _bagSlots)
            {
                _skeletonAnimation.Skeleton.FindSlot(slotName).A = 0;
            }

            if (_carriedBagSlot != "")
            {
                _skeletonAnimation.Skeleton.FindSlot(_carriedBagSlot).A = 0;
            }
        }

        private void ShowBag()
        {
            foreach (var slotName in _bagSlots)
            {
                _skeletonAnimation.Skeleton.FindSlot(slotName).A = 1f;
            }

            _moneyIcon.SetActive(true);
        }

        /// <summary>
        /// Index 0 is the delivery point and is ignored. On the outward leg each floor just hands
        /// over to ContinueMove. On the way back, the floor gives up to the remaining capacity, and
        /// the collector grabs only if money came out.
        /// </summary>
        private void OnPointReached(int pointIndex)
        {
            if (pointIndex <= 0)
            {
                return;
            }

            transform.DOPause();

            if (!_isBack)
            {
                ContinueMove(pointIndex);
                return;
            }

            var wayPoint = _moveWayPoints[pointIndex - 1];
            // With capacity 90 and 60 already carried, the floor is asked for at most 30; a full
            // collector asks for nothing.
            var money = _moveCapacity > _load ? wayPoint.GiveMoney(_moveCapacity - _load) : 0;

            if (money <= 0)
            {
                ContinueMove(pointIndex);
                return;
            }

            if (_workplace.LocationType == LocationType.Bank)
            {
                // In the bank the skeleton takes the floor's skin name, set by BankFloorView.
                _skeletonAnimation.skeleton.SetSkin(wayPoint.SkinName);
            }

            _load += money;
            UpdateLoadText();
            ShowBag();

            switch (_workplace.LocationType)
            {
                case LocationType.City:
                    PlaySoundInPosition("gold_up", 0.15f);
                    break;
                case LocationType.Village:
                    PlaySoundInPosition("gold_up_wood", 0.15f);
                    break;
                case LocationType.Bank:
                    PlaySoundInPosition("gold_up", 0.15f);
                    break;
            }
            var entry = _skeletonAnimation.AnimationState.SetAnimation(0, "grab", false);
            entry.Complete += (a) =>
            {
                if (_carriedBagSlot != "")
                {
                    _skeletonAnimation.Skeleton.FindSlot(_carriedBagSlot).A = 1f;
                }

                ContinueMove(pointIndex);
            };
            // Zero mix makes the grab start at once rather than blending from the walk.
            entry.MixDuration = 0f;
        }

        /// <summary>
        /// Turns back at the last floor, or at the first floor with no money on any floor beyond
        /// it, grabbing there first by re-entering OnPointReached with _isBack set. Once already
        /// heading back, it resumes backward play; otherwise it keeps going. Reaching path point 1
        /// with three floors checks _moveWayPoints[1] and [2].
        /// </summary>
        private void ContinueMove(int currentPoint)
        {
            if (currentPoint == _moveWayPoints.Count ||
                !_moveWayPoints.GetRange(currentPoint, _moveWayPoints.Count - currentPoint).Any(r => r.HasBagMoney()) ||
                _isBack)
            {
                if (!_isBack)
                {
                    _isBack = true;
                    OnPointReached(currentPoint);
                }
                else
                {
                    _elevatorTweener.PlayBackwards();

                    if (_workplace.LocationType != LocationType.Bank)
                    {
                        _skeletonAnimation.AnimationState.SetAnimation(0, "walk_up", true);
                    }
                }
            }
            else
            {
                _elevatorTweener.Play();

                if (_workplace.LocationType != LocationType.Bank)
                {
                    _skeletonAnimation.AnimationState.SetAnimation(0, "walk_down", true);
                }
            }
        }

        private void UpdateLoadText()
        {
            _loadText.text = LargeNumber.ToString(_load);
        }

        private void ResetLoad()
        {
            _load = 0;
            _loadText.text = "";
            _moneyIcon.SetActive(false);
        }

        private void PlaySoundInPosition(string soundName, float volume)
        {
            Context.SoundPlayer.PlaySoundAtPoint(soundName, transform.position, AudioMixerController.MasterMixerGroup.SFX, volume);
        }
    }
}
