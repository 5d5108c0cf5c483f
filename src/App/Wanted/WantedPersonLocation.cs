/*
 * Runs the hunt scene for the one active wanted target. On load it restores the current target
 * from storage. SetPerson then fills the face, reward and bonus views, drives the car in, and
 * starts or shifts the countdown. While a hunt runs, SetInAction keeps the parallax layers, car
 * animation and engine loop going, and the ad-backed speed-up moves the start time back and raises
 * the speed level. When the countdown fires, OnCountdownEnd freezes the scene and shows the reward
 * button; TakeReward then pays out, completes the search and calls SetPerson(null), sharing
 * _person, _startPlayed and the engine AudioSource throughout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.View;
using Mafia.Library;
using Mafia.Library.Collections;
using Mafia.Library.Common;
using Mafia.Library.View;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Wanted
{
    public class WantedPersonLocation : MonoBehaviour
    {
        [SerializeField]
        private Button _openListButton;
        [SerializeField]
        private Button _findAvictim;
        [SerializeField]
        private Button _speedUpButton;

        [SerializeField]
        private Image _personParent;
        [SerializeField]
        private Image _faceImage;
        [SerializeField]
        private Image _diamondIcon;
        [SerializeField]
        private LocalizedText _diamondsRewardText;
        [SerializeField]
        private LocalizedText _bonusesCountRewardText;
        [SerializeField]
        private BonusUiViewSmall _bonusView;
        [SerializeField]
        private CountdownTimer _timer;

        [SerializeField]
        private Button _takeRewardButton;

        [Space]
        [SerializeField]
        private SkeletonAnimation _carAnimation;
        [SerializeField]
        private ParallacsSpeedController[] _parallacses;

        [Space]
        [SerializeField]
        private WantedPersonsViewSetup _viewSetup;
        [SerializeField]
        private BonusesSetup _bonusesSetup;

        [Space]
        [SerializeField]
        private Button _wantedListButton;

        /// <summary>
        /// Found by tag in Awake; its Button is usable while a hunt runs and disabled once a reward
        /// is waiting.
        /// </summary>
        private GameObject _wantedList;
        /// <summary>
        /// Original material of the list button. SetPerson clears it during a hunt and puts it back
        /// when idle.
        /// </summary>
        private Material _wantedListButtonMaterial;
        /// <summary>
        /// The target shown now; null means idle. SetPerson compares against it before overwriting,
        /// to choose between restarting and shifting the timer.
        /// </summary>
        private WantedPerson _person;
        private Vector3 _startCarPos;
        private AudioSource _engineLoopAudioSource;
        /// <summary>
        /// Set once the engine start sequence has run or a countdown has ended. It chooses between
        /// the start-sound sequence and a plain loop, and it gates the finish sound.
        /// </summary>
        private bool _startPlayed;
        /// <summary>
        /// Taken from the face image in Awake and applied only when a countdown ends, so the face
        /// looks grayed while the reward waits.
        /// </summary>
        private Material _faceGrayedMaterial;

        private void Awake()
        {
            Mafia.Library.Common.Context.SoundPlayer.StopLoops();
            // The material set on the face image in the scene is kept for the finished state and
            // removed, so a running hunt shows the plain face.
            _faceGrayedMaterial = _faceImage.material;
            _faceImage.material = null;

            _wantedList = GameObject.FindWithTag("wantedList");
            _startPlayed = false;

            // Resting spot the car returns to; MoveInCar measures its distance against it.
            _startCarPos = _carAnimation.gameObject.transform.localPosition;
            _engineLoopAudioSource = Mafia.Library.Common.Context.SoundPlayer.PlaySound("engine_loop", AudioMixerController.MasterMixerGroup.SFX, 0.1f);
            _engineLoopAudioSource.loop = true;
            _engineLoopAudioSource.pitch = 1f;

            _wantedListButtonMaterial = _wantedListButton.GetComponent<Image>().material;
            _openListButton.onClick.AddListener(() => FindObjectOfType<MafiaDialogsContainer>().ShowWantedPersonsListDialog(SetPerson));
            _findAvictim.onClick.AddListener(() => FindObjectOfType<MafiaDialogsContainer>().ShowWantedPersonsListDialog(SetPerson));

            _speedUpButton.onClick.AddListener(() =>
             {
                 Context.AdsHelper.PlayVideo(() =>
                 {
                     // Moving the start back by half the duration adds that much elapsed time. For
                     // a 2 h hunt begun 30 min ago, 1.5 h remain before the shift and 30 min
                     // after.
                     _person.OperationStartTime -= _person.Duration / 2;
                     _person.SearchSpeed++;
                     // Persisted before SetPerson so the stored record carries the new start time
                     // and speed level. SetPerson gets the same object and only shifts the timer.
                     MafiaContext.DataHelper.Set<WantedPerson>(_person);
                     SetPerson(_person);
                     foreach (var p in _parallacses)
                        p.SpeedUp();
                     CarSoundLoopPitchUp();
                 });
             });

            _timer.OnCountdownEnd += OnCountdownEnd;
            _takeRewardButton.onClick.AddListener(TakeReward);

            SetPerson(WantedUtils.GetCurrentPerson());
            if (_person != null)
            {
                // Replays one instant speed step per stored SearchSpeed, so parallax speed and
                // engine pitch match a hunt that was sped up before the scene loaded.
                for (var i = 0; i < _person.SearchSpeed; i++)
                {
                    foreach (var p in _parallacses)
                        p.SpeedUp(true);
                    CarSoundLoopPitchUp(true);
                }
            }
        }

        /// <summary>
        /// Raises the engine pitch by 15% of its value at call time, either instantly or over 5
        /// seconds; from pitch 1, two steps give 1.15 and then about 1.32. The target is read when
        /// the call is made, so a call during a running 5-second tween compounds from the mid-tween
        /// value.
        /// </summary>
        private void CarSoundLoopPitchUp(bool isFast = false)
        {
            if (isFast)
            {
                DOTween.To(() => _engineLoopAudioSource.pitch, x => _engineLoopAudioSource.pitch = x, _engineLoopAudioSource.pitch * 1.15f, 0);
            }
            else
            {
                DOTween.To(() => _engineLoopAudioSource.pitch, x => _engineLoopAudioSource.pitch = x, _engineLoopAudioSource.pitch * 1.15f, 5);
            }
        }

        public void SetPerson(WantedPerson person)
        {
            // Every call starts from the running-hunt defaults: reward button hidden, face
            // ungrayed and list button usable. OnCountdownEnd is what changes them.
            _takeRewardButton.gameObject.SetActive(false);
            _faceImage.material = null;
            _wantedList.GetComponent<Button>().interactable = true;

            if (person != null)
            {
                _wantedListButton.GetComponent<Image>().material = null;
                _findAvictim.gameObject.SetActive(false);

                // start ani, for a new target only: the speed-up adds its own step
                if (_person != person)
                {
                    foreach (var p in _parallacses)
                        p.SpeedUp();
                    CarSoundLoopPitchUp(!_startPlayed);
                }

                _personParent.gameObject.SetActive(true);

                _faceImage.sprite = _viewSetup.GetFaceSprite(person.ViewType);
                _diamondsRewardText.gameObject.SetActive(true);
                _diamondsRewardText.SetExactText(person.DiamondsReward.ToString());
                // A count of zero or less shows an empty label instead of 0.
                _bonusesCountRewardText.SetExactText(person.BonusesCount <= 0 ? "" : person.BonusesCount.ToString());
                _bonusView.Setup(person.BonusNumber);

                MoveInCar();
                SetInAction(true);

                _speedUpButton.gameObject.SetActive(true);

                _timer.gameObject.SetActive(true);
                // Reference comparison: a different target restarts the countdown, while the same
                // object coming back from the speed-up only moves the start time.
                if (_person != person)
                {
                    _timer.StartCountdown(person.OperationStartTime, person.Duration);
                }
                else
                {
                    _timer.ChangeStartTime(person.OperationStartTime);
                }
            }
            else
            {
                _wantedListButton.GetComponent<Image>().material = _wantedListButtonMaterial;

                _personParent.gameObject.SetActive(false);
                _findAvictim.gameObject.SetActive(true);

                SetInAction(false);

                _speedUpButton.gameObject.SetActive(false);
                _timer.gameObject.SetActive(false);
            }

            // Assigned last so the comparison above sees the previous target.
            _person = person;
        }

        /// <summary>
        /// Switches to the finished state, leaving the reward button as the only way forward.
        /// Engine pitch and parallax speeds go back to their base values.
        /// </summary>
        private void OnCountdownEnd()
        {
            _takeRewardButton.gameObject.SetActive(true);
            _faceImage.material = _faceGrayedMaterial;
            _diamondIcon.GetComponent<YoYoEffect>().enabled = true;
            _bonusView.GetComponentInChildren<YoYoEffect>().enabled = true;
            _wantedList.GetComponent<Button>().interactable = false;
            _speedUpButton.gameObject.SetActive(false);
            _timer.gameObject.SetActive(false);
            _engineLoopAudioSource.pitch = 1f;
            foreach (var p in _parallacses)
                p.ResetSpeed();

            SetInAction(false);
            // The finish sound plays only if the start sequence has already run. The flag is then
            // set, so a later hunt skips the start sound.
            if (_startPlayed)
                Context.SoundPlayer.PlaySound("engine_finish", AudioMixerController.MasterMixerGroup.SFX, 0.1f);
            _startPlayed = true;
        }

        /// <summary>
        /// Pauses or resumes the parallax layers and the car animation together; timeScale 0
        /// freezes the Spine animation in place.
        /// </summary>
        private void SetInAction(bool active)
        {
            foreach (var p in _parallacses)
                p.enabled = active;

            _carAnimation.timeScale = active ? 1 : 0;

            if (active)
            {
                StartCoroutine(PlayLoopSound());
            }
            else
            {
                _engineLoopAudioSource.Stop();
            }
        }

        private IEnumerator PlayLoopSound()
        {
            // On the first run the code waits half a second and plays the start sound in full. The
            // loop then begins, unless the flag was set in the meantime, as OnCountdownEnd does.
            if (!_startPlayed)
            {
                yield return new WaitForSeconds(0.5f);
                var source = Context.SoundPlayer.PlaySound("engine_start", AudioMixerController.MasterMixerGroup.SFX, 0.1f);
                yield return new WaitForSeconds(source.clip.length);
                if (!_startPlayed)
                {
                    _engineLoopAudioSource.Play();
                }
                _startPlayed = true;
            }
            else
            {
                _engineLoopAudioSource.loop = true;
                _engineLoopAudioSource.Play();
            }
        }

        private void MoveOutCar()
        {
            _carAnimation.timeScale = 1f;
            // Drives 12 world units to the right over 3 seconds and freezes the animation when it
            // arrives.
            _carAnimation.gameObject.transform.DOMoveX(_carAnimation.gameObject.transform.position.x + 12, 3f).onComplete += () =>
            {
                _carAnimation.timeScale = 0f;
            };
        }

        private void MoveInCar()
        {
            // Only a car more than 2 units away, as after MoveOutCar, is brought back; at the
            // resting spot this does nothing.
            if (Vector2.Distance(_carAnimation.transform.localPosition, _startCarPos) > 2f)
            {
                // A zero-duration tween places the car 12 units left of its resting spot so the
                // next tween can drive it in over 3 seconds.
                _carAnimation.gameObject.transform.DOLocalMoveX(_startCarPos.x - 12, 0f, false);
                _carAnimation.timeScale = 1f;
                Context.SoundPlayer.PlaySound("engine_start", AudioMixerController.MasterMixerGroup.SFX, 0.1f);
                _carAnimation.gameObject.transform.DOLocalMoveX(_startCarPos.x, 3f);
            }
        }

        /// <summary>
        /// Order matters: the diamond and bonus payouts read _person, so they run before
        /// CompleteSearch deletes the record and SetPerson(null) clears the field.
        /// </summary>
        private void TakeReward()
        {
            Context.SoundPlayer.PlaySound("take_reward_2", AudioMixerController.MasterMixerGroup.SFX, 0.4f);
            _engineLoopAudioSource.pitch = 1f;
            foreach (var p in _parallacses)
                p.ResetSpeed();

            NotificationController.HideWantedNotification();
            _diamondIcon.GetComponent<YoYoEffect>().enabled = false;
            _bonusView.GetComponentInChildren<YoYoEffect>().enabled = false;

            TakeDiamonds();
            TakeBonus();
            MoveOutCar();

            WantedUtils.CompleteSearch(_person);
            SetPerson(null);
        }

        private void TakeDiamonds()
        {
            // The copy keeps its world position under this object, so it flies from where the icon
            // is shown while the original stays in place.
            var newDiamondsIcon = Instantiate(_diamondIcon, transform, true);
            // The diamonds are credited at once; the flight is only visual.
            PlayerState.AppendDiamondsCount(_person.DiamondsReward);
            newDiamondsIcon.transform.DOMove(GameObject.FindWithTag("diamondTarget").transform.position, 1f).SetEase(Ease.InSine).onComplete = () =>
            {
                newDiamondsIcon.transform.parent = null;
                Destroy(newDiamondsIcon.gameObject);
            };

            // Both scale targets are computed from the starting scale when the sequence is built.
            // The icon grows to 1.2 times in 0.5 s, then shrinks to 0.2 times in 0.5 s, matching
            // the 1-second flight.
            var sequence = DOTween.Sequence();
            sequence.Append(newDiamondsIcon.transform.DOScale(newDiamondsIcon.transform.localScale.x * 1.2f, 0.5f));
            sequence.Append(newDiamondsIcon.transform.DOScale(newDiamondsIcon.transform.localScale.x * 0.2f, 0.5f));
        }

        private void TakeBonus()
        {
            var newBonusView = Instantiate(_bonusView, transform, true);
            // One Bonus record is stored per BonusesCount, each built from the setup entry at
            // BonusNumber.
            for (var i = 0; i < _person.BonusesCount; i++)
                MafiaContext.DataHelper.Set(new Bonus(_bonusesSetup.BonusesData[_person.BonusNumber]));
            newBonusView.transform.DOMove(GameObject.FindWithTag("bonusTarget").transform.position, 1f).onComplete = () =>
            {
                newBonusView.transform.parent = null;
                Destroy(newBonusView.gameObject);
            };

            var sequence = DOTween.Sequence();
            sequence.Append(newBonusView.transform.DOScale(newBonusView.transform.localScale.x * 1.2f, 0.5f));
            sequence.Append(newBonusView.transform.DOScale(newBonusView.transform.localScale.x * 0.2f, 0.5f));
        }
    }
}
