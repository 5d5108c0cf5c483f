/*
 * Drives the settings dialog: two volume sliders paired with on/off toggles, toggles for
 * notifications and a lower frame rate, locale arrows, save and load, purchase restore, services
 * sign-in and links to rating and community pages. Start reads stored values into the controls
 * first and only then attaches listeners, so opening the dialog writes nothing back. A volume
 * change flows from slider or toggle into the audio mixer controller and PlayerPrefs, and a shared
 * flag stops the toggle and slider handlers from triggering each other. Save, load and restore
 * show progress through the scene's dialogs container and report the result as a toast.
 */
using Mafia.App.Common;
using Mafia.Library;
using UnityEngine;
using UnityEngine.UI;
using Mafia.Library.Common;
using UnityEngine.SceneManagement;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.Library.Dialogs;

namespace Mafia.App.Dialogs
{
    public class SettingsDialog : Mafia.Library.Dialogs.Dialog
    {
        [SerializeField]
        private Slider _musicVolume;

        [SerializeField]
        private Slider _SFxVolume;

        [SerializeField]
        private Button _saveButton;

        [SerializeField]
        private Button _loadButton;

        [SerializeField]
        private Button _restorePurchasesButton;
        [SerializeField]
        private Button _servicesButton;
        [SerializeField]
        private Button _feedbackButton;
        [SerializeField]
        private Button _vkButton;
        [SerializeField]
        private Button _instaButton;
        [SerializeField]
        private Button _youtubeButton;
        [SerializeField]
        private Button _facebookButton;
        [SerializeField]
        private Button _nextLocaleButton;
        [SerializeField]
        private Button _prevLocaleButton;

        [SerializeField]
        private Toggle _musicToggle;
        [SerializeField]
        private Toggle _sfxToggle;
        [SerializeField]
        private Toggle _notificationToggle;
        [SerializeField]
        private Toggle _performanceToggle;
        

        [SerializeField]
        private Mafia.Library.View.LocalizedImage _langImage;

        /// <summary>
        /// Looked up once in Start and used by both volume handlers.
        /// </summary>
        private AudioMixerController _audioMixerController;
        /// <summary>
        /// Raised while a volume handler updates its toggle, so the toggle listener knows the
        /// change came from the slider and leaves the slider alone.
        /// </summary>
        private bool _isChangeBySlider = false;

        private void Start()
        {
            base.Start();
            Canvas.ForceUpdateCanvases();
            _audioMixerController = FindObjectOfType<AudioMixerController>();
            
            // GetFloat returns 0 for a missing key, so a first run starts both sliders at 0 with
            // both toggles on. Stored values below -38 are shown as -80, the same cut-off the
            // volume handlers use.
            var musicVal = PlayerPrefs.GetFloat("music_volume");
            _musicVolume.value = musicVal < -38f ? -80 : musicVal;
            var sfxVal = PlayerPrefs.GetFloat("sfx_volume");
            _SFxVolume.value = sfxVal < -38f ? -80 : sfxVal;
            
            // Listeners are attached after the initial values are set, so loading the stored
            // volume does not call the handlers and rewrite PlayerPrefs.
            _musicVolume.onValueChanged.AddListener(ChangeMusicVolume);
            _SFxVolume.onValueChanged.AddListener(ChangeSFxVolume);
            _saveButton.onClick.AddListener(SaveGame);
            _loadButton.onClick.AddListener(LoadGame);
            // The toggles follow the same -38 threshold; their listeners are not attached yet, so
            // setting them here does not move the sliders.
            _sfxToggle.isOn = sfxVal >= -38f;
            _musicToggle.isOn = musicVal >= -38f;
            
            _restorePurchasesButton.onClick.AddListener(RestorePurchases);
            _servicesButton.onClick.AddListener(() =>
            {
                // Signs in only when not already signed in; otherwise a dialog tells the player
                // the services are already connected.
                if (!Context.ServicesHelper.IsSignedInServices())
                {
                    Context.ServicesHelper.SignInServices(OnServicesActionCompleted);
                }
                else
                {
                    FindObjectOfType<MafiaDialogsContainer>()
                        .ShowOneButtonDialog("services_error_title", "services_already_connected_message");
                }
            });
            // Each link button opens its page and then reports the visit, the rating link through
            // AnalyticsUtils and the community links as Messenger broadcasts with no payload.
            _feedbackButton.onClick.AddListener(() =>
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
                AnalyticsUtils.SendRateOpened();
            });
            _vkButton.onClick.AddListener(() =>
            {
                Application.OpenURL(MafiaConstants.VK_URL);
                Messenger.Broadcast("MessageKeys_vk_page_opened", null);
            });
            _instaButton.onClick.AddListener(() =>
            {
                Application.OpenURL(MafiaConstants.INSTAGRAM_URL);
                Messenger.Broadcast("MessageKeys_inst_page_opened", null);
            }); 
            _youtubeButton.onClick.AddListener(() =>
            {
                Application.OpenURL(MafiaConstants.YOUTUBE_URL);
                Messenger.Broadcast("MessageKeys_youtube_page_opened", null);
            });
            _facebookButton.onClick.AddListener(() =>
            {
                Application.OpenURL("https://www.facebook.com/groups/example_group/");
                Messenger.Broadcast("MessageKeys_fb_page_opened", null);
            });
            _nextLocaleButton.onClick.AddListener(() =>
            {
                Context.LocaleHelper.SetLocale(Context.LocaleHelper.GetNextLocaleKey());
                _langImage.UpdateSprite();
                UpdateTexts();
            });

            _prevLocaleButton.onClick.AddListener(() =>
            {
                Context.LocaleHelper.SetLocale(Context.LocaleHelper.GetPrevLocaleKey());
                _langImage.UpdateSprite();
                UpdateTexts();
            });
            // Shows the flag for the current locale when the dialog opens.
            _langImage.UpdateSprite();

            _sfxToggle.onValueChanged.AddListener((bool isOn) =>
            {
                // Skipped when ChangeSFxVolume itself flipped the toggle; otherwise setting the
                // slider here would override the slider move that caused the toggle change.
                if (!_isChangeBySlider)
                {
                    if (isOn)
                    {
                        // Turning on sets the slider to 0; the slider's change event then calls
                        // ChangeSFxVolume, which applies and stores that value.
                        _SFxVolume.value = 0;
                    }
                    else
                    {
                        // Applies the mute to the mixer and PlayerPrefs before moving the slider;
                        // if the slider value changes, its own event runs the same handler again
                        // with -80.
                        ChangeSFxVolume(-80);
                        _SFxVolume.value = -80;
                    }
                }
            });
            
            // Same logic as the effects toggle, applied to the music slider and ChangeMusicVolume.
            _musicToggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (!_isChangeBySlider)
                {
                    if (isOn)
                    {
                        _musicVolume.value = 0;
                    }
                    else
                    {
                        ChangeMusicVolume(-80);
                        _musicVolume.value = -80;   
                    }
                }
            });

            
            // Notifications default to on: a missing key is written as 1 and the toggle is set on.
            if (PlayerPrefs.HasKey("notification_value"))
            {
                if (PlayerPrefs.GetInt("notification_value") == 1)
                {
                    _notificationToggle.isOn = true;
                }
                else
                {
                    _notificationToggle.isOn = false;
                }
            }
            else
            {
                PlayerPrefs.SetInt("notification_value", 1);
                _notificationToggle.isOn = true;
            }

                // The lower frame-rate option defaults to off and is stored as 0; setting the
                // toggle here does not change the frame rate, because its listener is attached
                // afterwards.
                if (PlayerPrefs.HasKey("performance_value"))
                {
                    if (PlayerPrefs.GetInt("performance_value") == 1)
                    {
                        _performanceToggle.isOn = true;
                    }
                    else
                    {
                        _performanceToggle.isOn = false;
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("performance_value", 0);
                    _performanceToggle.isOn = false;
                }
            

            _performanceToggle.onValueChanged.AddListener((bool isOn) =>
            {
                // On caps the frame rate at 30 and off sets 60; the choice is kept in PlayerPrefs
                // as 1 or 0.
                if (isOn)
                {
                    PlayerPrefs.SetInt("performance_value", 1);
                    Application.targetFrameRate = 30;
                }
                else
                {
                    PlayerPrefs.SetInt("performance_value", 0);
                    Application.targetFrameRate = 60;
                }
            });
            
            _notificationToggle.onValueChanged.AddListener((bool isOn) =>
            {
                // Turning notifications off also removes the scheduled daily and wanted
                // notifications; turning them on only stores the flag.
                if (isOn)
                {
                    PlayerPrefs.SetInt("notification_value", 1);
                }
                else
                {
                    NotificationController.RemoveDailyNotification();
                    NotificationController.RemoveWantedNotification();
                    PlayerPrefs.SetInt("notification_value", 0);
                }
            });
        }
        private void UpdateTexts()
        {
            // Includes inactive objects, so texts in hidden dialogs pick up the new locale too.
            var localedTextsInScene = Resources.FindObjectsOfTypeAll<Mafia.Library.View.LocalizedText>();
            foreach (var localedText in localedTextsInScene)
                localedText.ReloadText();
        }

        private void OnServicesActionCompleted(bool success)
        {
            // A successful sign-in shows nothing; only a failure opens an error dialog.
            if (!success)
            {
                FindObjectOfType<MafiaDialogsContainer>()
                    .ShowOneButtonDialog("services_error_title", "services_error_message");
            }
        }

        private void RestorePurchases()
        {
            // The result arrives in OnPurchasesRestored.
            Context.PremPurchaseHelper.RestoreCompletedTransactions(OnPurchasesRestored);
        }

        private void OnPurchasesRestored(string error)
        {
            var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
            // A null or empty error string means success; otherwise the error is passed into the
            // failure toast. The progress overlay is hidden in both cases.
            if (string.IsNullOrEmpty(error))
            {
                dialogsContainer.ShowToast("menu_purchases_restored_success");
            }
            else
            {
                dialogsContainer.ShowToast("menu_purchases_restored_error", error);
            }
            dialogsContainer.HideProgress();
        }
        
        private void ChangeMusicVolume(float volume)
        {
            // Anything below -38 counts as muted and is snapped to -80. Example: a slider value of
            // -40 sends -80 to the mixer, stores -80 and turns the music toggle off, while the
            // slider itself stays at -40.
            if (volume < -38f)
            {
                volume = -80;
            }
            _audioMixerController.SetMixerGroupVolume(AudioMixerController.MasterMixerGroup.MUSIC, volume);
            // The flag is raised around the toggle update so the toggle listener ignores this
            // change instead of rewriting the slider.
            _isChangeBySlider = true;
            _musicToggle.isOn = volume >= -38f;
            PlayerPrefs.SetFloat("music_volume", volume);
            _isChangeBySlider = false;
        }

        private void ChangeSFxVolume(float volume)
        {
            if (volume < -38f)
            {
                volume = -80;
            }
            // The effects volume drives both SFX mixer groups together.
            _audioMixerController.SetMixerGroupVolume(AudioMixerController.MasterMixerGroup.SFX, volume);
            _audioMixerController.SetMixerGroupVolume(AudioMixerController.MasterMixerGroup.SFXCONST, volume);
            _isChangeBySlider = true;
            _sfxToggle.isOn = volume >= -38f;
            PlayerPrefs.SetFloat("sfx_volume", volume);
            _isChangeBySlider = false;
        }

        private void SaveGame()
        {
            // Shows a progress overlay until SavingHelper reports back, then hides it and toasts
            // success or failure.
            var sceneDialogs = FindObjectOfType<DialogsContainer>();
            sceneDialogs.ShowProgress();
            var savingHelper = FindObjectOfType<SavingHelper>();
            savingHelper.SaveGame((success) =>
            {
                sceneDialogs.HideProgress();
                sceneDialogs.ShowToast(success ? "save_game_success_message" : "save_game_error_message");                
            });
        }
        
        private void LoadGame()
        {
            var sceneDialogs = FindObjectOfType<DialogsContainer>();
            sceneDialogs.ShowProgress();
            var savingHelper = FindObjectOfType<SavingHelper>();
                savingHelper.LoadGame((success) =>
            {
                FindObjectOfType<DialogsContainer>().HideProgress();
                // After a successful load the dialog closes and the scene at build index 0 is
                // loaded again; on failure the dialog stays open and an error toast is shown.
                if (success)
                {
                    this.Hide();
                    SceneManager.LoadScene(0);
                }
                else
                {
                    FindObjectOfType<DialogsContainer>().ShowToast("load_game_error_message");
                }
            });
        }
    }
}
