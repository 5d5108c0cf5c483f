using DG.Tweening;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.View;
using Mafia.Library;
using Mafia.Library.Common.Context;
using Mafia.Library.View;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Wanted
{
    /// <summary>
    /// Hunt scene: shows the current target, runs the countdown with car animation and engine
    /// sound, and pays out the reward.
    /// </summary>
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
        private Mafia.App.Gameplay.Model.Bonuses.BonusesSetup _bonusesSetup;

        [Space]
        [SerializeField]
        private Button _wantedListButton;
        private GameObject _wantedList;
        private Material _wantedListButtonMaterial;

        private WantedPerson _person;
    
        private Vector3 _startCarPos;
        private AudioSource _engineLoopAudioSource;
        private bool _startPlayed;
        private Material _faceGrayedMaterial;

        void Awake()
        {
            // Keeps the gray material from the prefab for the finished state and clears it for
            // now.
            _faceGrayedMaterial = _faceImage.material;
            _faceImage.material = null;

            _wantedList = GameObject.FindWithTag("wantedList");
        
            _startPlayed = false;
            _startCarPos = _carAnimation.gameObject.transform.localPosition;
            // The engine loop source is created once here; the code below only changes its pitch
            // and plays or stops it.
            _engineLoopAudioSource = SoundPlayer.PlaySound("engine_loop", AudioMixerController.MasterMixerGroup.SFX, 0.1f);
            _engineLoopAudioSource.loop = true;
            _engineLoopAudioSource.pitch = 1;

            _wantedListButtonMaterial = _wantedListButton.GetComponent<Image>().material;

            _openListButton.onClick.AddListener(()=>{
                FindObjectOfType<MafiaDialogsContainer>().ShowWantedPersonsListDialog(SetPerson);
            });
            _findAvictim.onClick.AddListener(() => {
                FindObjectOfType<MafiaDialogsContainer>().ShowWantedPersonsListDialog(SetPerson);
            });
            _speedUpButton.onClick.AddListener(()=>{
                AdsHelper.PlayVideo(() =>
                {
                    // One hour back: 3600 s × 1000 ms × 10,000 ticks per ms = 36,000,000,000
                    // ticks.
                    _person.OperationStartTime -= 3600 * 1000L * 10000;
                    MafiaContext.DataHelper.Set(_person);
                    // Saved before SetPerson so the countdown restarts from the shortened time.
                    SetPerson(_person);
                    foreach(var p in _parallacses)
                    {
                        p.SpeedUp(false);
                    }
                    CarSoundLoopPitchUp(false);
                    _person.SearchSpeed++;
                });
            });

            _timer.OnCountdownEnd += OnCountdownEnd;
            _takeRewardButton.onClick.AddListener(TakeReward);

            SetPerson(WantedUtils.GetCurrentPerson());

            if (_person != null)
            {
                // Restores the speed-ups from earlier ads without easing, because the duration is
                // 0.
                for (int i = 0; i < _person.SearchSpeed; i++)
                {
                    foreach(var p in _parallacses)
                    {
                        p.SpeedUp(true);
                    }
                    CarSoundLoopPitchUp(true);
                }
            }
        }

        private void CarSoundLoopPitchUp(bool isFast)
        {
            if (isFast)
            {
                // Each call multiplies pitch by 1.15; two calls give 1 × 1.15 × 1.15 ≈ 1.32.
                DOTween.To(() => _engineLoopAudioSource.pitch, x => _engineLoopAudioSource.pitch = x, _engineLoopAudioSource.pitch * 1.15f, 0);
            }
            else
            {
                DOTween.To(() => _engineLoopAudioSource.pitch, x => _engineLoopAudioSource.pitch = x, _engineLoopAudioSource.pitch * 1.15f, 5f);
            }
        }

        /// <summary>
        /// Passing null shows the empty state where a new target can be picked.
        /// </summary>
        public void SetPerson(WantedPerson person){
            _person = person;
            _takeRewardButton.gameObject.SetActive(false);
            _faceImage.material = null;
            _wantedList.GetComponent<Button>().interactable = true;

            if (_person != null)
            {
                _wantedListButton.GetComponent<Image>().material = null;
                _findAvictim.gameObject.SetActive(false);
                foreach(var p in _parallacses)
                {
                    p.SpeedUp(false);
                }
            
                // Before the first countdown end the pitch changes at once; after it, it eases
                // over 5 seconds.
                CarSoundLoopPitchUp(!_startPlayed);

                _personParent.gameObject.SetActive(true);
                _faceImage.sprite = _viewSetup.GetFaceSprite(person.ViewType);
                _diamondsRewardText.gameObject.SetActive(true);
                _diamondsRewardText.SetExactText(person.DiamondsReward.ToString());
                // Here any count above 0 is shown, unlike the list row, which hides a count of 1.
                _bonusesCountRewardText.SetExactText(_person.BonusesCount > 0 ? _person.BonusesCount.ToString() : "");
                _bonusView.Setup(_person.BonusNumber);

                MoveInCar();

                SetInAction(true);

                _speedUpButton.gameObject.SetActive(true);
                _timer.gameObject.SetActive(true);
                // The countdown is started last, after the view is filled in for this target.
                _timer.StartCountdown(_person.OperationStartTime, _person.Duration);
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
        }
        

        private void OnCountdownEnd()
        {
            _takeRewardButton.gameObject.SetActive(true);
            _faceImage.material = _faceGrayedMaterial;
            _diamondIcon.GetComponent<YoYoEffect>().enabled = true;
            _bonusView.GetComponentInChildren<YoYoEffect>().enabled = true;
            _wantedList.GetComponent<Button>().interactable = false;
            _speedUpButton.gameObject.SetActive(false);
            _timer.gameObject.SetActive(false);
            // Pitch goes back to 1, dropping all speed-ups.
            _engineLoopAudioSource.pitch = 1f;
        
            foreach(var p in _parallacses)
            {
                p.ResetSpeed();
            }

            SetInAction(false);

            // The finish sound is skipped the first time, which covers a hunt already over when
            // the scene opens.
            if (_startPlayed)
            {
                SoundPlayer.PlaySound("engine_finish", AudioMixerController.MasterMixerGroup.SFX, 0.1f);
            }
            _startPlayed = true;
        }
    
        private void SetInAction(bool active){
            foreach(var p in _parallacses)
            {
                p.enabled = active;
            }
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
            
            // The start sound plays only once; later calls resume the loop at once.
            if (!_startPlayed)
            {
                yield return new WaitForSeconds(0.5f);

                var audioSource = SoundPlayer.PlaySound("engine_start", AudioMixerController.MasterMixerGroup.SFX, 0.1f);

                yield return new WaitForSeconds(audioSource.clip.length);

                // Checked again because OnCountdownEnd may set the flag during the waits.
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
            _carAnimation.gameObject.transform.DOMoveX(_carAnimation.gameObject.transform.position.x + 12f, 3f).onComplete +=
                ()=>{
                    _carAnimation.timeScale = 0f;
                };
        }

        private void MoveInCar()
        {
            // The car is brought back only when it has moved more than 2 units away, as after
            // MoveOutCar.
            if (Vector2.Distance(_carAnimation.transform.localPosition, _startCarPos) > 2)
            {
                // Jumps 12 units left of the start and then drives back in over 3 seconds.
                _carAnimation.gameObject.transform.DOLocalMoveX(_startCarPos.x - 12f, 0f);
                _carAnimation.timeScale = 1f;
                SoundPlayer.PlaySound("engine_start", AudioMixerController.MasterMixerGroup.SFX, 0.2f);
                _carAnimation.gameObject.transform.DOLocalMoveX(_startCarPos.x, 3f);
            }
        }

        private void TakeReward()
        {
            SoundPlayer.PlaySound("take_reward_2", AudioMixerController.MasterMixerGroup.SFX, 0.4f);

            _engineLoopAudioSource.pitch = 1f;

            foreach(var p in _parallacses)
            {
                p.ResetSpeed();
            }

            NotificationController.HideWantedNotification();

            _diamondIcon.GetComponent<YoYoEffect>().enabled = false;
            _bonusView.GetComponentInChildren<YoYoEffect>().enabled = false;

            // The reward is paid before CompleteSearch and SetPerson(null), because both reward
            // methods read _person.
            TakeDiamonds();
            TakeBonus();
            MoveOutCar();
            WantedUtils.CompleteSearch(_person);
        
            SetPerson(null);
        }

        private void TakeDiamonds()
        {
            // worldPositionStays true keeps the copy on screen where the original icon is.
            var newDiamondsIcon = Instantiate(_diamondIcon, transform, true);

            Gameplay.Model.PlayerState.AppendDiamondsCount(_person.DiamondsReward);

            newDiamondsIcon.transform.DOMove(GameObject.FindWithTag("diamondTarget").transform.position, duration:1f)
                .SetEase(Ease.InQuad).onComplete = () => {
                    newDiamondsIcon.transform.parent = null;
                    Destroy(newDiamondsIcon.gameObject);
                };

            var sequence = DOTween.Sequence();
            // Scale is based on x alone; it grows to 1.2× and then shrinks to 0.2× over 1 second
            // in total.
            sequence.Append(newDiamondsIcon.transform.DOScale(newDiamondsIcon.transform.localScale.x * 1.2f, 0.5f)).Append(newDiamondsIcon.transform.DOScale(newDiamondsIcon.transform.localScale.x * 0.2f, 0.5f));
        }

        private void TakeBonus()
        {
            var newBonusView = Instantiate(_bonusView, transform, true);

            // One bonus record is saved per count; BonusNumber must be a valid index into
            // BonusesData.
            for (int i = 0; i < _person.BonusesCount; i++)
            {
                Gameplay.Model.Bonuses.Bonus bonus = new Gameplay.Model.Bonuses.Bonus(_bonusesSetup.BonusesData[_person.BonusNumber]);
                MafiaContext.DataHelper.Set(bonus);
            }

            newBonusView.transform.DOMove(GameObject.FindWithTag("bonusTarget").transform.position, duration: 1f).onComplete = () => {
                newBonusView.transform.parent = null;
                Destroy(newBonusView.gameObject);
            };

            var sequence = DOTween.Sequence();
            sequence.Append(newBonusView.transform.DOScale(newBonusView.transform.localScale.x * 1.2f, 0.5f)).Append(newBonusView.transform.DOScale(newBonusView.transform.localScale.x * 0.2f, 0.5f));
        }
    }
}
