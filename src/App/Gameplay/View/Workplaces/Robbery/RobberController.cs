/*
 * Drives one robber worker through a repeating trip: walk out from the start anchor, rob at the
 * end anchor, grab the loot, walk back and drop it. The load is reported through the
 * move-completed handler when the animation fires its 'drop' event. Bank workplaces walk to a door
 * anchor, step through, and grab the bag without the robbing wait. Durations come from the
 * WorkplaceSetup scaled by manager bonuses, while speed-up and the bonus speed ratio scale the
 * Spine and DOTween time scales. _inTransit keeps a second trip from starting mid-trip, and a
 * robber with a manager starts a new trip after each drop. Setup must come before SetManager,
 * SetBonus or SetSpeedUp, since each of them recomputes durations from _setup.
 */
using DG.Tweening;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.App.Gameplay.View.Workplaces.Robbery
{
    public class RobberController : MonoBehaviour, IWorkerController, IPointerDownHandler
    {
        /// <summary>
        /// Seconds between starting the grab and walking back, divided by the bonus speed ratio and
        /// speed-up. A ratio of 1 with speed-up 2 gives 0.2 seconds.
        /// </summary>
        private const float SHOOT_RELATIVE_TIME = 0.4f;

        /// <summary>
        /// Names of skeleton slots that draw the carried bag. Their alpha is set to 0 to hide it
        /// and 1 to show it; every name must exist on the skeleton, since FindSlot results are used
        /// unchecked.
        /// </summary>
        [SerializeField] private string[] _slots;

        private Spine.Unity.SkeletonAnimation _skeletonAnimation;

        private Transform _startAnchor;
        private Transform _endAnchor;
        private WorkplaceSetup _setup;
        private Workplace _workplace;
        private Manager _manager;
        private Bonus _bonus;
        private Action<double> _onMoveCompleted;

        private float _moveDuration;
        private float _waitDuration;
        /// <summary>
        /// True from the start of an outbound walk until the drop animation completes; Move returns
        /// early while it is set.
        /// </summary>
        private bool _inTransit;
        /// <summary>
        /// Money carried on the current trip, passed to the move-completed handler on the drop
        /// event.
        /// </summary>
        private double _load;
        /// <summary>
        /// 1 normally and 2 with speed-up. It multiplies every time scale and divides the robbing
        /// wait.
        /// </summary>
        private int _speedRate;
        /// <summary>
        /// Manager multipliers, each reset to 1 by SetManager. The drop/grab, move and robbery
        /// rates scale durations; the enterprising rate scales the load.
        /// </summary>
        private float _dropGrabManagerRate;
        private float _moveManagerRate;
        private float _robberyManagerRate;
        private float _enterprisingManagerRate;
        private float _dropGrabDuration;
        private bool _isBankRobber;
        /// <summary>
        /// Read only on the bank path and set only by the three-anchor SetPoints.
        /// </summary>
        private Transform _doorAnchor;

        public void SetSpeedUp(bool speedUpEnabled)
        {
            if (speedUpEnabled)
                _speedRate = 2;
            else
                _speedRate = 1;

            UpdateTimeScale();
        }

        private void Awake()
        {
            // Starting at 1 keeps time scales from being zero before SetSpeedUp runs, since an
            // unset int field would be 0.
            _speedRate = 1;
            _skeletonAnimation = GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        }

        private void Start()
        {
            // Subscribed in Start, after Awake has found the skeleton. HandleEvent reacts to the
            // 'shot' and 'drop' animation events.
            _skeletonAnimation.AnimationState.Event += HandleEvent;
        }

        public void Setup(WorkplaceSetup setup, Workplace workplace)
        {
            _setup = setup;
            _workplace = workplace;

            // Only the Bank location switches to the gold skin and the door path; other locations
            // keep the default skin and walk straight.
            if (_workplace.LocationType == LocationType.Bank)
            {
                SetSkin();
                _isBankRobber = true;
            }

            UpdateTimeScale();
        }

        private void SetSkin()
        {
            // The workplace must be a Model.Workplaces.Robbery here. For example, SkinNumber 2
            // selects the skin 'gold_2'.
            _skeletonAnimation.skeleton.SetSkin("gold_" + (_workplace as Model.Workplaces.Robbery).SkinNumber);
        }

        public void SetManager(Manager manager)
        {
            _manager = manager;
            // Every rate is reset before the bonus is applied, so switching managers does not
            // stack bonuses, and a null manager leaves all rates at 1.
            _dropGrabManagerRate = 1;
            _moveManagerRate = 1;
            _robberyManagerRate = 1;
            _enterprisingManagerRate = 1;

            if (_manager != null)
            {
                switch (_manager.BonusType)
                {
                    // Each manager changes one rate. A BonusValue of 0.25 on RobberySpeed,
                    // BagActionBonus or Moving makes that duration 75% of the setup value.
                    // AdditionalMoney 0.5 raises the load factor to 1.5.
                    case ManagerBonusType.RobberySpeed: _robberyManagerRate -= _manager.BonusValue; break;
                    case ManagerBonusType.BagActionBonus: _dropGrabManagerRate -= _manager.BonusValue; break;
                    case ManagerBonusType.Moving: _moveManagerRate -= _manager.BonusValue; break;
                    case ManagerBonusType.AdditionalMoney: _enterprisingManagerRate += _manager.BonusValue; break;
                }
            }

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
            // The robber is moved to the start anchor at once; the trip tweens later move only the
            // local x.
            transform.position = _startAnchor.position;
        }

        /// <summary>
        /// Bank robbers need this overload, because MoveInBank and MoveFromBank read _doorAnchor.
        /// </summary>
        public void SetPoints(Transform startAnchor, Transform endAnchor, Transform doorAnchor)
        {
            _startAnchor = startAnchor;
            _endAnchor = endAnchor;
            _doorAnchor = doorAnchor;
            transform.position = _startAnchor.position;
        }

        private void UpdateTimeScale()
        {
            // Durations hold the manager rates only; speed-up and the bonus speed act through the
            // time scales below. Example: MoveDuration 4, move rate 0.75 gives 3 seconds, which
            // speed-up 2 plays in 1.5.
            _moveDuration = _setup.MoveDuration * _moveManagerRate;
            _dropGrabDuration = _setup.DropGrabDuration * _dropGrabManagerRate;
            // The robbery wait takes the manager's robbery speed here; bonuses do not shorten it,
            // and speed-up is applied when Mine waits.
            _waitDuration = _setup.RobberyDuration * _robberyManagerRate;
                        

            // Tweens already playing on this transform are retimed too, so a speed change takes
            // effect mid-walk. Tweens made later set their own time scale when created. For
            // example, SpeedRatio 1.5 with speed-up gives 3 for both the skeleton and the tweens.
            if (_bonus != null)
            {
                _skeletonAnimation.timeScale = _bonus.SpeedRatio * _speedRate;
                List<Tween> tweenList = DOTween.TweensByTarget(transform, true);
                if (tweenList != null)
                    foreach (Tween t in tweenList)
                    {
                        t.timeScale = _bonus.SpeedRatio * _speedRate;
                    }
            }
            else
            {
                _skeletonAnimation.timeScale = 1 * _speedRate;
                List<Tween> tweenList = DOTween.TweensByTarget(transform, true);
                if (tweenList != null)
                    foreach (Tween t in tweenList)
                    {
                        t.timeScale = 1 * _speedRate;
                    }
            }
        }

        public void MakeMove(bool withRandom)
        {
            // Without a workplace or a manager nothing happens here; a robber without a manager
            // moves only when tapped through OnPointerDown.
            if (_workplace != null && _manager != null)
            {
                // The random start is used only while idle. During a trip, Move(false) is called,
                // but its _inTransit guard ignores it.
                if (withRandom && !_inTransit)
                    MoveFromRandomPosition();
                else
                    Move(false);
            }
        }

        private void MoveFromRandomPosition()
        {
            // Range(0, 20) yields an integer from 0 to 19, so dividing by 10 picks case 0 or 1
            // with equal chance. A roll of 7 walks outbound; 13 walks back carrying a bag.
            switch (UnityEngine.Random.Range(0, 20) / 10)
            {
                case 0:
                    UnsetBag();
                    Move(true);
                    break;
                case 1:
                    // Load example: Capacity 300, enterprising rate 1.5, WorkersCount 3 and
                    // CapacityRatio 1 give 150.
                    _load = _workplace.Capacity * _enterprisingManagerRate / _workplace.WorkersCount * (_bonus?.CapacityRatio ?? 1);
                    Return(true);
                    break;
            }
        }

        private void Move(bool withRandom)
        {
            // Keeps a tap or message from starting a second trip while one is running.
            if (_inTransit)
                return;

            if (_isBankRobber)
            {
                MoveInBank(withRandom);
                return;
            }

            _inTransit = true;

            // When the walk ends, Mine runs the robbery and then chains into GetBag.
            Tweener moveTween = transform.DOLocalMoveX(_endAnchor.localPosition.x, _moveDuration).SetEase(Ease.Linear).OnComplete(() => { StartCoroutine(Mine()); });
            moveTween.timeScale = (_bonus?.SpeedRatio ?? 1) * _speedRate;

            // Jumps the tween to a random point, placing the robber somewhere along the walk
            // rather than at the start anchor.
            if (withRandom)
                moveTween.Goto(UnityEngine.Random.Range(0f, 1f), true);

            _skeletonAnimation.AnimationState.SetAnimation(0, "walk_gun_right", true);
            // Hides any bag left showing from the previous trip.
            UnsetBag();
        }

        private void MoveInBank(bool withRandom)
        {
            _inTransit = true;

            // The first half of the bank walk ends one unit before the door; StepOver covers the
            // rest.
            Tweener moveTween = transform.DOLocalMoveX(_doorAnchor.localPosition.x - 1, _moveDuration / 2).SetEase(Ease.Linear).OnComplete(() => { StepOver(); });
            moveTween.timeScale = (_bonus?.SpeedRatio ?? 1) * _speedRate;

            if (withRandom)
                moveTween.Goto(UnityEngine.Random.Range(0f, 1f), true);

            _skeletonAnimation.AnimationState.SetAnimation(0, "walk_right", true);
        }

        private void StepOver()
        {
            Spine.TrackEntry trackEntry = _skeletonAnimation.AnimationState.SetAnimation(0, "walk_door_right", false);
            trackEntry.Complete += entry => { _skeletonAnimation.AnimationState.SetAnimation(0, "walk_right", true); };
            // The rest of the walk takes half of the move duration plus the door animation's end
            // time. With move 4 and door 1 that is 2.5 seconds before time scaling. At the end the
            // robber grabs the bag directly, skipping Mine.
            transform.DOLocalMoveX(_endAnchor.localPosition.x, (_moveDuration + trackEntry.AnimationEnd) / 2).SetEase(Ease.Linear).OnComplete(() =>
            {
                _skeletonAnimation.AnimationState.SetAnimation(0, "idle_right", true);
                StartCoroutine(GetBag());
            }).timeScale = (_bonus?.SpeedRatio ?? 1) * _speedRate;
        }

        private void MoveFromBank(bool withRandom)
        {
            _inTransit = true;

            // On the way back the robber carries the bag to one unit past the door, where
            // StepOverBack plays the door animation.
            Tweener moveTween = transform.DOLocalMoveX(_doorAnchor.localPosition.x + 1, _moveDuration / 2).SetEase(Ease.Linear).OnComplete(() => { StepOverBack(); });
            moveTween.timeScale = (_bonus?.SpeedRatio ?? 1) * _speedRate;

            if (withRandom)
                moveTween.Goto(UnityEngine.Random.Range(0f, 1f), true);

            _skeletonAnimation.AnimationState.SetAnimation(0, "walk_bag_left", true);
        }

        private void StepOverBack()
        {
            var doorTrackEntry = _skeletonAnimation.AnimationState.SetAnimation(0, "walk_bag_door_left", false);
            // HoldPrevious keeps the previous walk animation applied in full instead of mixing it
            // out while the door animation starts.
            doorTrackEntry.HoldPrevious = true;
            doorTrackEntry.Complete += trackEntry => { _skeletonAnimation.AnimationState.SetAnimation(0, "walk_bag_left", true); };
            // This tween's time scale is left unset. Instead, its duration (half the door
            // animation's end time) is divided by the skeleton's time scale, so 1 second at scale
            // 2 gives 0.25 seconds. Return then walks the rest of the way.
            transform.DOLocalMoveX(_doorAnchor.localPosition.x + 0.2f, doorTrackEntry.AnimationEnd * 0.5f / _skeletonAnimation.timeScale).SetEase(Ease.Linear).OnComplete(() =>
            {
                Return(false);
            });
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A tap starts an outbound trip without the manager check in MakeMove; the _inTransit
            // guard in Move still applies.
            Move(false);
        }

        private void UnsetBag()
        {
            // Bank robbers also lose their 'bag' attachment; every location fades the listed bag
            // slots to alpha 0.
            if (_workplace.LocationType == LocationType.Bank)
                _skeletonAnimation.Skeleton.SetAttachment("bag", null);

            foreach (string slot in _slots)
            {
                _skeletonAnimation.Skeleton.FindSlot(slot).A = 0;
            }
        }

        private IEnumerator Mine()
        {
            // The shooting pose loops for the robbing wait, and its 'shot' events play the
            // location's gun sound through HandleEvent.
            _skeletonAnimation.AnimationState.SetAnimation(0, "idle_shot_right", true);

            if (_waitDuration > 0)
                yield return new WaitForSeconds(_waitDuration / _speedRate);

            PlaySoundInPosition("gold_up", 0.15f);

            // Track 1 plays 'bag_fly' over the shooting loop while the bag slots are shown. After
            // one second, scaled by the bonus ratio and speed rate, SetEmptyAnimation clears track
            // 1 at once.
            _skeletonAnimation.state.SetAnimation(1, "bag_fly", false);
            foreach (string slot in _slots)
            {
                _skeletonAnimation.Skeleton.FindSlot(slot).A = 1;
            }

            yield return new WaitForSeconds(1f / ((_bonus?.SpeedRatio ?? 1) * _speedRate));
            _skeletonAnimation.state.SetEmptyAnimation(1, 0);

            float delay = -_waitDuration - (1f / (_bonus?.SpeedRatio ?? 1));
            if (delay > 0)
                yield return new WaitForSeconds(delay / _speedRate);

            StartCoroutine(GetBag());
        }

        private void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
        {
            // Only Village and City have a shot sound; at other locations the event plays nothing.
            if (e.Data.Name == "shot")
            {
                switch (_workplace.LocationType)
                {
                    case LocationType.Village:
                        {
                            PlaySoundInPosition("machine_gun", 0.075f);
                            break;
                        }
                    case LocationType.City:
                        {
                            PlaySoundInPosition("pistol", 0.05f);
                            break;
                        }
                }

            }

            // The drop event reports _load to the workplace's handler and broadcasts
            // ROBBER_BAG_DROPPED, so SetMoveCompletedHandler must have run before the first drop.
            if (e.Data.Name == "drop")
            {
                _onMoveCompleted(_load);
                Messenger.Broadcast(MessageKeys.ROBBER_BAG_DROPPED);
            }
        }

        private IEnumerator GetBag()
        {
            Spine.TrackEntry track = _skeletonAnimation.AnimationState.SetAnimation(0, "bag_grab_right", false);
            // The track time scale makes the grab last _dropGrabDuration before the skeleton's own
            // scale. A 0.5-second animation with a 1-second duration gets scale 0.5.
            track.TimeScale = track.Animation.Duration / _dropGrabDuration;

            switch (_workplace.LocationType)
            {
                case LocationType.Bank:
                    {
                        // Bank skins 1 to 3 each have a sound; any other skin number plays none.
                        switch ((_workplace as Model.Workplaces.Robbery).SkinNumber)
                        {
                            case 1:
                                PlaySoundInPosition("jewelry 2", 0.15f);
                                break;
                            case 2:
                                PlaySoundInPosition("gold bar", 0.15f);
                                break;
                            case 3:
                                PlaySoundInPosition("jewelry 1", 0.15f);
                                break;
                        }
                        break;
                    }
                default:
                    {
                        PlaySoundInPosition("gold_up", 0.15f);
                        break;
                    }
            }

            // The load is fixed at grab time, so a manager or bonus change after this point
            // affects only the next trip.
            _load = _workplace.Capacity * _enterprisingManagerRate / _workplace.WorkersCount * (_bonus?.CapacityRatio ?? 1);

            yield return new WaitForSeconds(SHOOT_RELATIVE_TIME / ((_bonus?.SpeedRatio ?? 1) * _speedRate));

            // Bank robbers leave through the door; robbers elsewhere walk straight back.
            if (_workplace.LocationType == LocationType.Bank)
                MoveFromBank(false);
            else
                Return(false);
        }

        private void Return(bool withRandom)
        {
            Tweener moveTween = transform.DOLocalMoveX(_startAnchor.localPosition.x, _moveDuration);

            // MoveFromRandomPosition uses this branch. The bag slots are shown, the robber is set
            // to the end anchor's x, and the walk skips ahead by up to half its length.
            if (withRandom)
            {
                foreach (string slot in _slots)
                {
                    _skeletonAnimation.Skeleton.FindSlot(slot).A = 1;
                }

                _inTransit = true;
                transform.position = new Vector3(_endAnchor.localPosition.x, transform.position.y, transform.position.z);
                moveTween.Goto(UnityEngine.Random.Range(0f, 0.5f), true);
            }

            // Clearing all tracks and resetting to the setup pose drops any leftover layers and
            // poses before the loaded walk begins.
            _skeletonAnimation.state.ClearTracks();
            _skeletonAnimation.skeleton.SetToSetupPose();
            _skeletonAnimation.AnimationState.SetAnimation(0, "walk_bag_left", true);

            moveTween.SetEase(Ease.Linear).OnComplete(() =>
            {
                switch (_workplace.LocationType)
                {
                    case LocationType.Bank:
                        {
                            switch ((_workplace as Model.Workplaces.Robbery).SkinNumber)
                            {
                                case 1:
                                    PlaySoundInPosition("jewelry 2", 0.15f);
                                    break;
                                case 2:
                                    PlaySoundInPosition("gold bar", 0.15f);
                                    break;
                                case 3:
                                    PlaySoundInPosition("jewelry 3 falling", 0.15f);
                                    break;
                            }
                            break;
                        }
                    default:
                        {
                            PlaySoundInPosition("gold_down", 0.15f);
                            break;
                        }
                }

                // The drop animation's length follows _dropGrabDuration as in GetBag, and its
                // 'drop' event reports the load through HandleEvent.
                Spine.TrackEntry track = _skeletonAnimation.AnimationState.SetAnimation(0, "bag_drop_left", false);
                track.TimeScale = track.Animation.Duration / _dropGrabDuration;
                track.Complete += trackEntry =>
                {
                    // The bag is hidden and _inTransit cleared only once the drop animation
                    // completes. With a manager, the next trip starts here, which makes the loop
                    // automatic.
                    UnsetBag();
                    _inTransit = false;
                    _skeletonAnimation.AnimationState.SetAnimation(0, "idle_right", true);

                    if (_manager != null)
                        Move(false);
                };
            }).timeScale = (_bonus?.SpeedRatio ?? 1) * _speedRate;
        }

        /// <summary>
        /// Sounds play at the robber's current position on the SFX group, at volume 0.5 unless
        /// given.
        /// </summary>
        private void PlaySoundInPosition(string soundName, float volume = 0.5f)
        {
            Mafia.Library.Common.Context.SoundPlayer.PlaySoundAtPoint(soundName, transform.position, AudioMixerController.MasterMixerGroup.SFX, volume);
        }
    }
}
