using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Mafia.App.Dialogs
{
	/// <summary>
	/// Settings screen: mixer volumes in decibels, locale cycling, notification opt-out, cloud save
	/// and load, purchase restore and outside links.
	/// </summary>
	public class SettingsDialog : Dialog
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
		private LocalizedImage _langImage;

		private AudioMixerController _audioMixerController;

		/// <summary>
		/// Set while a volume change syncs its toggle, so the toggle listeners skip re-setting the
		/// slider and no feedback loop starts.
		/// </summary>
		private bool _isChangeBySlider;

		private void Start()
		{
			base.Start();

			Canvas.ForceUpdateCanvases();

			_audioMixerController = FindObjectOfType<AudioMixerController>();

			float musicVolume = PlayerPrefs.GetFloat("music_volume");
			// Stored volumes below -38 dB are shown as -80, the muted value, so the slider and
			// toggles agree on "off".
			_musicVolume.value = musicVolume < -38 ? -80 : musicVolume;

			float sfxVolume = PlayerPrefs.GetFloat("sfx_volume");
			_SFxVolume.value = sfxVolume < -38 ? -80 : sfxVolume;

			_musicVolume.onValueChanged.AddListener(ChangeMusicVolume);
			_SFxVolume.onValueChanged.AddListener(ChangeSFxVolume);
			_saveButton.onClick.AddListener(SaveGame);
			_loadButton.onClick.AddListener(LoadGame);
			// Toggles are set before their listeners are added, so this initial state does not
			// write volumes back.
			_sfxToggle.isOn = sfxVolume >= -38;
			_musicToggle.isOn = musicVolume >= -38;
			_restorePurchasesButton.onClick.AddListener(RestorePurchases);
			_servicesButton.onClick.AddListener(() =>
			{
				if (!Context.ServicesHelper.IsSignedInServices())
				{
					Context.ServicesHelper.SignInServices(OnServicesActionCompleted);
				}
				else
				{
					FindObjectOfType<MafiaDialogsContainer>().ShowOneButtonDialog("services_error_title", "services_already_connected_message", null);
				}
			});

			_feedbackButton.onClick.AddListener(() =>
			{
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
				AnalyticsUtils.SendRateOpened();
			});

			_vkButton.onClick.AddListener(() =>
			{
				Application.OpenURL("https://vk.com/example_studio");
			});

			_instaButton.onClick.AddListener(() =>
			{
				Application.OpenURL("https://www.instagram.com/example_studio/");
			});

			_youtubeButton.onClick.AddListener(() =>
			{
				Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
			});

			_facebookButton.onClick.AddListener(() =>
			{
				Application.OpenURL("https://www.facebook.com/groups/EXAMPLE_GROUP_ID/");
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
			_langImage.UpdateSprite();


			// Turning the toggle on sets the slider to 0 dB, whose listener saves it; turning it
			// off saves -80 directly as well, since the slider may already sit at -80 and then
			// raise no change event.
			_sfxToggle.onValueChanged.AddListener(isOn =>
			{
				if (!_isChangeBySlider)
				{
					if (isOn)
					{
						_SFxVolume.value = 0;
					}
					else
					{
						ChangeSFxVolume(-80);
						_SFxVolume.value = -80;
					}
				}
			});

			_musicToggle.onValueChanged.AddListener(isOn =>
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

			// A missing key means notifications are on by default, and the default is stored at
			// once.
			if (PlayerPrefs.HasKey("notification_value"))
			{
				int initialNotificationSetting = PlayerPrefs.GetInt("notification_value");

				if (initialNotificationSetting == 1)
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

			// Turning notifications off also cancels the already scheduled daily and wanted
			// notifications; turning them on only stores the flag.
			_notificationToggle.onValueChanged.AddListener(isOn =>
			{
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

		/// <summary>
		/// Includes inactive and hidden objects, so texts on closed panels also switch to the new
		/// locale.
		/// </summary>
		private void UpdateTexts()
		{
			foreach (LocalizedText localizedText in Resources.FindObjectsOfTypeAll<LocalizedText>())
			{
				localizedText.ReloadText();
			}
		}

		private void OnServicesActionCompleted(bool success)
		{
			if (!success)
			{
				FindObjectOfType<MafiaDialogsContainer>().ShowOneButtonDialog("services_error_title", "services_error_message", null);
			}
		}

		private void RestorePurchases()
		{
			Context.PremPurchaseHelper.RestoreCompletedTransactions(OnPurchasesRestored);
		}

		/// <summary>
		/// An empty or null error means success; the progress indicator is hidden in both cases.
		/// </summary>
		private void OnPurchasesRestored(string error)
		{
			MafiaDialogsContainer mafiaDialogsContainer = FindObjectOfType<MafiaDialogsContainer>();

			if (string.IsNullOrEmpty(error))
			{
				mafiaDialogsContainer.ShowToast("menu_purchases_restored_success");
			}
			else
			{
				mafiaDialogsContainer.ShowToast("menu_purchases_restored_error", error);
			}

			mafiaDialogsContainer.HideProgress();
		}

		private void ChangeMusicVolume(float volume)
		{
			// Anything under -38 dB snaps to -80, so for example -40 is stored as -80 and reads as
			// muted on the next open.
			if (volume < -38) volume = -80;

			_audioMixerController.SetMixerGroupVolume(AudioMixerController.MasterMixerGroup.MUSIC, volume);

			_isChangeBySlider = true;
			_musicToggle.isOn = volume >= -38;
			PlayerPrefs.SetFloat("music_volume", volume); 
			_isChangeBySlider = false;
		}

		private void ChangeSFxVolume(float volume)
		{
			if (volume < -38) volume = -80;

			_audioMixerController.SetMixerGroupVolume(AudioMixerController.MasterMixerGroup.SFX, volume);
			// Both SFX mixer groups always get the same volume.
			_audioMixerController.SetMixerGroupVolume(AudioMixerController.MasterMixerGroup.SFXCONST, volume);

			_isChangeBySlider = true;
			_sfxToggle.isOn = volume >= -38;
			PlayerPrefs.SetFloat("sfx_volume", volume);
			_isChangeBySlider = false;
		}

		private void SaveGame()
		{
			DialogsContainer sceneDialogs = FindObjectOfType<DialogsContainer>();
			sceneDialogs.ShowProgress();
			FindObjectOfType<SavingHelper>().SaveGame((success) =>
			{
				sceneDialogs.HideProgress();
				sceneDialogs.ShowToast(success ? "save_game_success_message" : "save_game_error_message");
			});
		}

		private void LoadGame()
		{
			FindObjectOfType<DialogsContainer>().ShowProgress();
			FindObjectOfType<SavingHelper>().LoadGame((success) =>
			{
				FindObjectOfType<DialogsContainer>().HideProgress();
				if (success)
				{
					Hide();
					// After a successful load scene 0 is reloaded so every object starts again
					// from the loaded data.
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
