/*
 * Drives one delivery worker that shuttles money along its local X axis between two anchors and
 * reports each load. Move walks to the end anchor, GetBag takes money from the
 * CollectingController with GiveMoney, and Return walks back. On arrival the move-completed
 * handler gets the load, and DropBag finishes the drop and calls MakeMove to start the next trip.
 * MakeMove starts trips only when a manager is set and the bag has money, a tap through
 * OnPointerDown starts one directly, and _inTransit keeps trips from overlapping. Manager, bonus
 * and speed-up settings reach durations and time scales through UpdateTimeScale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.View.Workplaces.Collecting;
using Mafia.Library;
using Mafia.Library.Common;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.App.Gameplay.View.Workplaces.Delivering
{
    public class DeliveryManController : MonoBehaviour, IWorkerController, IPointerDownHandler
    {
        [SerializeField] private string[] _slots;
        [SerializeField] private float _soundMaxDistance = 6f;

        private Camera _camera;
        private SkeletonAnimation _skeletonAnimation;

        private Transform _startAnchor;
        private Transform _endAnchor;

        private WorkplaceSetup _setup;
        private Workplace _workplace;
        private Manager _manager;
        private Bonus _bonus;

        private Action<double> _onMoveCompleted;

        private float _moveDuration;

        /// <summary>
        /// Money carried on the current trip, set in GetBag and cleared to 0 after Return reports
        /// it.
        /// </summary>
        private double _load;

        private bool _withBag;
        /// <summary>
        /// True from the start of Move until the worker is back empty-handed or has begun DropBag;
        /// Move returns early while it is set.
        /// </summary>
        public bool _inTransit;

        private CollectingController _collectingController;

        /// <summary>
        /// 1 normally and 2 with speed-up; it multiplies every time scale.
        /// </summary>
        private int _speedRate;

        private float _dropGrabManagerRate;
        private float _loadManagerRate;
        private float _moveManagerRate;
        private float _enterprisingManagerRate;
        private float _dropGrabDuration;

        private void Start()
        {
            UnsetBag();
        }

        public void SetManager(Manager manager)
        {
            _manager = manager;

            _loadManagerRate = 1;
            _dropGrabManagerRate = 1;
            _moveManagerRate = 1;
            _enterprisingManagerRate = 1;

            // Only the rate matching the manager's bonus type moves away from 1: a Capacity bonus
            // of 0.5 makes the load rate 1.5, and a Moving bonus of 0.2 makes the walk 0.8 of
            // MoveDuration.
            if (_manager != null)
            {
                switch (_manager.BonusType)
                {
                    case ManagerBonusType.Capacity:
                        _loadManagerRate = 1 + _manager.BonusValue;
                        break;
                    case ManagerBonusType.BagActionBonus:
                        _dropGrabManagerRate = 1 - _manager.BonusValue;
                        break;
                    case ManagerBonusType.Moving:
                        _moveManagerRate = 1 - _manager.BonusValue;
                        break;
                    case ManagerBonusType.AdditionalMoney:
                        _enterprisingManagerRate = 1 + _manager.BonusValue;
                        break;
                }
            }

            UpdateTimeScale();
        }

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
            // Set here so the rate is 1 before any time scale is computed.
            _speedRate = 1;

            _camera = Camera.main;
            _skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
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

        public void SetMoveCompletedHandler(Action<double> onMoveCompleted)
        {
            _onMoveCompleted = onMoveCompleted;
        }

        public void SetPoints(Transform startAnchor, Transform endAnchor)
        {
            _startAnchor = startAnchor;
            _endAnchor = endAnchor;
            // Later movement changes only local X, so this start position also fixes the other
            // coordinates the worker keeps.
            transform.position = _startAnchor.position;
        }

        /// <summary>
        /// Walk and grab times hold the manager rates; the speed factors act through the time
        /// scales. For example, with MoveDuration 4, move rate 0.8, speed-up 2 and SpeedRatio 1.5,
        /// the walk takes 4 * 0.8 / 3 ≈ 1.07 s.
        /// </summary>
        private void UpdateTimeScale()
        {
            // Reads _setup, so Setup must run before SetManager, SetSpeedUp or SetBonus.
            _moveDuration = _setup.MoveDuration * _moveManagerRate;
            _dropGrabDuration = _setup.DropGrabDuration * _dropGrabManagerRate;

            if (_bonus != null)
            {
                _skeletonAnimation.timeScale = _bonus.SpeedRatio * _speedRate;

                // Retimes tweens already playing on this transform so a bonus or speed change
                // applies mid-walk; Move and Return set the scale on new tweens.
                List<Tween> tweens = DOTween.TweensByTarget(transform, true);
                if (tweens != null)
                {
                    foreach (var tween in tweens)
                    {
                        tween.timeScale = _bonus.SpeedRatio * _speedRate;
                    }
                }
            }
            else
            {
                _skeletonAnimation.timeScale = 1 * _speedRate;

                List<Tween> tweens = DOTween.TweensByTarget(transform, true);
                if (tweens != null)
                {
                    foreach (var tween in tweens)
                    {
                        tween.timeScale = 1 * _speedRate;
                    }
                }
            }
        }

        public void SetCollectingController(CollectingController collectingController)
        {
            _collectingController = collectingController;

            // Starts the first trip as soon as the source bag is known, if a manager is set and
            // the bag has money.
            MakeMove(false);
        }

        private void UnsetBag()
        {
            foreach (string slot in _slots)
            {
                // Alpha 0 hides whatever the listed slots draw; SetAttachmentBag sets it back to 1
                // when money is taken.
                _skeletonAnimation.Skeleton.FindSlot(slot).A = 0;
            }
        }

        private void SetAttachmentBag()
        {
            foreach (string slot in _slots)
            {
                _skeletonAnimation.Skeleton.FindSlot(slot).A = 1;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A tap starts a trip even without a manager or money, and an empty trip just walks
            // back.
            Move();
        }

        public void MakeMove(bool withRandom)
        {
            if (_manager != null && _collectingController != null && _collectingController.HasMoney())
            {
                Move();
            }
        }

        private void Move()
        {
            if (_inTransit)
            {
                return;
            }
            _inTransit = true;

            Tween tween = transform.DOLocalMoveX(_endAnchor.localPosition.x, _moveDuration)
                .SetEase(Ease.Linear)
                .OnComplete(() => { StartCoroutine(GetBag()); });

            tween.timeScale = (_bonus?.SpeedRatio ?? 1) * _speedRate;

            _skeletonAnimation.AnimationState.SetAnimation(0, "walk", true);
            _skeletonAnimation.skeleton.FlipX = false;

            UnsetBag();
        }

        private IEnumerator GetBag()
        {
            // Asks for this worker's share of capacity: Capacity 90, load rate 1.5, 3 workers and
            // CapacityRatio 1 give 45, and the bag may return less.
            _load = _collectingController.GiveMoney(_workplace.Capacity * _loadManagerRate / _workplace.WorkersCount * (_bonus?.CapacityRatio ?? 1));

            if (_load > 0)
            {
                TrackEntry trackEntry = _skeletonAnimation.AnimationState.SetAnimation(0, "grab_left", false);
                // Scaling by Duration / _dropGrabDuration makes the grab clip last
                // _dropGrabDuration before the skeleton's own time scale, and the wait below
                // divides by the same speed factors, so clip and wait end together.
                float scale = trackEntry.Animation.Duration / _dropGrabDuration;
                trackEntry.TimeScale = scale;

                PlaySoundInPosition("gold_up", .15f);
                SetAttachmentBag();

                yield return new WaitForSeconds(_dropGrabDuration / ((_bonus?.SpeedRatio ?? 1) * _speedRate));

                _withBag = true;
            }
            else
            {
                // With nothing taken, the worker walks back empty and spends no grab time.
                _withBag = false;
            }

            Return();
        }

        private IEnumerator DropBag(float animationDuration)
        {
            // Cleared before the wait, so a tap can start the next trip while the drop finishes.
            _inTransit = false;
            _skeletonAnimation.AnimationState.SetAnimation(0, "idle_left", true);

            // Waits out the part of the drop-grab time that the drop clip did not use, then hides
            // the bag and announces the drop.
            yield return new WaitForSeconds(_dropGrabDuration - animationDuration);
            UnsetBag();
            Messenger.Broadcast(MessageKeys.DELIVERY_MAN_BAG_DROPPED);

            MakeMove(false);
        }

        private void Return()
        {
            if (_withBag == false)
            {
                // Flipped to face back when empty-handed; the bag-carrying walk stays unflipped.
                _skeletonAnimation.skeleton.FlipX = true;
                _skeletonAnimation.AnimationState.SetAnimation(0, "walk", true);
            }
            else
            {
                _skeletonAnimation.skeleton.FlipX = false;
                _skeletonAnimation.AnimationState.SetAnimation(0, "walk_bag", true);
            }

            Tween tween = transform.DOLocalMoveX(_startAnchor.localPosition.x, _moveDuration)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (_withBag)
                    {
                        PlaySoundInPosition("gold_down", .15f);
                        TrackEntry dropEntry = _skeletonAnimation.AnimationState.SetAnimation(0, "drop_right", false);
                        dropEntry.TimeScale = dropEntry.Animation.Duration * 0.65f;

                        // The next trip waits until the drop clip completes and DropBag runs.
                        dropEntry.Complete += entry => { StartCoroutine(DropBag(dropEntry.Animation.Duration)); };
                    }
                    else
                    {
                        _skeletonAnimation.AnimationState.SetAnimation(0, "idle_right", true);
                        _inTransit = false;

                        MakeMove(false);
                    }

                    // Reported on arrival, before the drop clip ends, and reported as 0 on empty
                    // trips; the AdditionalMoney rate scales it, so a load of 45 at rate 1.2
                    // reports 54.
                    _onMoveCompleted(_load * _enterprisingManagerRate);

                    _load = 0;
                });

            tween.timeScale = (_bonus?.SpeedRatio ?? 1) * _speedRate;
        }
        
        private void PlaySoundInPosition(string soundName, float volume)
        {
            Context.SoundPlayer.PlaySoundAtPoint(soundName, transform.position, AudioMixerController.MasterMixerGroup.SFX, volume);
        }
    }
}
