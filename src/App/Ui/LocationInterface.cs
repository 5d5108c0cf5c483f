/*
 * Drives one location's HUD. Awake finds the BonusesController and sets the number formatters.
 * Start wires each button assigned in the scene to a dialog or service call. OnEnable and
 * OnDisable subscribe to the Messenger events that move the income, money and diamond counters;
 * money and diamond messages arrive as Bundles and are applied by coroutines that may wait first.
 * The speed-up runs ShowViewVideoDialog, then PlayVideo, then OnVideoShown, and finally
 * SpeedUpButtonReset when the countdown ends, while CheckSpeedUp restores one still running from a
 * start time saved per location type. Apart from the BonusesController, scene objects are looked
 * up with FindObjectOfType each time they are used.
 */
using System;
using System.Collections;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.PremShop;
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui {
	/// <summary>
	/// HUD for one location: shows income, money and diamonds, opens the dialogs, and runs the
	/// one-minute speed-up that a rewarded video unlocks.
	/// </summary>
	public class LocationInterface : MonoBehaviour {
		/// <summary>
		/// Appended to the location type's string to form the save key for the speed-up start time,
		/// so each location type keeps its own speed-up. CheckSpeedUp and OnVideoShown must build
		/// this key the same way, or a resume would read a key that was never written.
		/// </summary>
		private const string LAST_SPEED_UP_TIME = "_last_speed_up_time";

		[SerializeField]
		private LocationDataContainer _locationDataContainer;
		
		[SerializeField]
		private DoubleCounterText _incomeText;

		[SerializeField]
		private DoubleCounterText _moneyText;

		[SerializeField]
		private CounterText _diamondsText;

		[SerializeField]
		private Button _settingsButton;
		[SerializeField]
		private Button _chestsButton;
		[SerializeField]
		private Button _dailyPrizesButton;
		[SerializeField]
		private Button _bonusesButton;
		[SerializeField]
		private Button _wantedPersonsButton;

		[SerializeField]
		private Button _addDiamondsButton;

		[SerializeField]
		private Button _addMoneyButton;

		[SerializeField]
		private Button _speedUpButton;

		[SerializeField]
		private GameObject _speedUpTitle;

		[SerializeField]
		private CountdownTimer _speedUpTimer;

		[SerializeField]
		private Button _statsButton;

		[SerializeField]
		private Button _premShopButton;

		[SerializeField]
		private Button _shopButton;

		[SerializeField]
		private Button _achievementsButton;

		[SerializeField]
		private Button _leaderboardsButton;

		/// <summary>
		/// Found once in Awake and passed to the bonuses dialog; it stays null if no
		/// BonusesController exists in the scene when Awake runs.
		/// </summary>
		private BonusesController _bonusesController;

		private void Awake() {
			_bonusesController = FindObjectOfType<BonusesController>();
			
			// Puts the music back to normal speed on every load; a speed-up that CheckSpeedUp
			// resumes in Start, which runs after Awake, raises it again.
			Context.MusicPlayer.MusicChangeSpeed(1f, 0f);
			
			// The income counter also gets a format key string, while money and diamonds only get
			// LargeNumber formatting.
			_incomeText.SetCustomFormatter("LocationInterface_income_format", delegate(double value) { return LargeNumber.ToString(value); });
			_moneyText.SetCustomFormatter(delegate(double value) { return LargeNumber.ToString(value); });
			_diamondsText.SetCustomFormatter(delegate(long value) { return LargeNumber.ToString(value); });
		}

		private void Start() {
			// The settings button is the only one used without a null check, so every HUD using
			// this class must assign it; each other button is optional and is left unwired when
			// empty.
			_settingsButton.onClick.AddListener(ShowSettingsDialog);
			if (_chestsButton != null) {
				_chestsButton.onClick.AddListener(ShowChestsDialog);
			}
			if (_dailyPrizesButton != null) {
				_dailyPrizesButton.onClick.AddListener(ShowDailyPrizesDialog);
			}
			if (_bonusesButton != null) {
				_bonusesButton.onClick.AddListener(ShowBonusesDialog);
			}
			if (_wantedPersonsButton != null) {
				_wantedPersonsButton.onClick.AddListener(ShowWantedPersonsDialog);
			}
			if (_statsButton != null) {
				_statsButton.onClick.AddListener(ShowStatsDialog);
			}
			if (_shopButton != null) {
				_shopButton.onClick.AddListener(ShowShop);
			}
			if (_premShopButton != null) {
				_premShopButton.onClick.AddListener(ShowPremShop);
			}
			if (_speedUpButton != null) {
				// CheckSpeedUp runs only when the speed-up button exists, because it disables that
				// button and swaps its title for the timer.
				CheckSpeedUp();
				_speedUpButton.onClick.AddListener(ShowViewVideoDialog);
			}
			if (_addDiamondsButton != null) {
				_addDiamondsButton.onClick.AddListener(ShowPremShopAtDiamondsPosition);
			}
			if (_addMoneyButton != null) {
				_addMoneyButton.onClick.AddListener(ShowPremShopAtMoneyPosition);
			}
			if (_achievementsButton != null) {
				_achievementsButton.onClick.AddListener(() => {
					// A failed call to the platform service shows a localized toast; success needs
					// nothing further here.
					Context.ServicesHelper.ShowAchevs(success => {
						if (!success) {
							FindObjectOfType<MafiaDialogsContainer>().ShowToast("LocationInterface_open_achievements_error");
						}
					});
				});
			}
			if (_leaderboardsButton != null) {
				_leaderboardsButton.onClick.AddListener(() => {
					Context.ServicesHelper.ShowLeaderbord(AchievementsUtils.LEADERBOARD_KEY, success => {
						if (!success) {
							FindObjectOfType<MafiaDialogsContainer>().ShowToast("LocationInterface_open_leaderboards_error");
						}
					});
				});
			}
		}

		private void ShowPremShopAtMoneyPosition() {
			// If the premium shop dialog is already open, only its scroll position changes and no
			// second dialog is opened; otherwise it opens at that position. Both branches must use
			// the same value.
			PremPurchasesListDialog dialog = FindObjectOfType<PremPurchasesListDialog>();
			if (dialog != null) {
				dialog.SetScrollPos(0.35f);
			}
			else {
				FindObjectOfType<MafiaDialogsContainer>().ShowPremShopDialog(0.35f);
			}
		}

		private void ShowPremShopAtDiamondsPosition() {
			// Same open-or-scroll logic as the money variant, with the diamonds position.
			PremPurchasesListDialog dialog = FindObjectOfType<PremPurchasesListDialog>();
			if (dialog != null) {
				dialog.SetScrollPos(0.738f);
			}
			else {
				FindObjectOfType<MafiaDialogsContainer>().ShowPremShopDialog(0.738f);
			}
		}

		private void ShowViewVideoDialog() {
			// PlayVideo is the confirm callback, so the speed-up only starts after the ad reports
			// back through OnVideoShown.
			FindObjectOfType<MafiaDialogsContainer>().ShowViewVideoDialog("VideoDialog_title", "VideoDialog_message", PlayVideo);
		}

		/// <summary>
		/// Offers the speed-up video once the speed-up is unlocked; the saved flag keeps the offer
		/// from coming back. False leaves the HUD as it is.
		/// </summary>
		public void ShowSpeedUpPromo(bool show) {
			// The button is read without a null check here, so this needs a HUD that has the
			// speed-up button. While a speed-up runs the button is not interactable, so no offer
			// is made and the flag is not written.
			if (show && _speedUpButton.interactable) {
				Context.DataHelper.SetLong("speed_promo_shown_key", 1);
				ShowViewVideoDialog();
			}
		}

		/// <summary>
		/// Counters are set to the current values on each enable, because messages sent while the
		/// HUD was disabled were not received. The false flag here differs from the true flag used
		/// by the event handlers.
		/// </summary>
		private void OnEnable() {
			// Robbery, upgrade and manager messages all change income the same way, so they share
			// OnIncomeChanged.
			Messenger.AddListener (MessageKeys.ROBBERY_PURCHASED, OnIncomeChanged);
			Messenger.AddListener (MessageKeys.UPGRADE_PURCHASED, OnIncomeChanged);
			Messenger.AddListener (MessageKeys.MANAGER_CHANGED, OnIncomeChanged);

			Messenger.AddListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
			Messenger.AddListener(MessageKeys.DIAMONDS_UPDATED, OnDiamondsChanged);
			
			_incomeText.SetTargetValue(IncomeUtils.GetActiveIncomePerSecond(_locationDataContainer), false);
			_moneyText.SetTargetValue(PlayerState.GetMoneyCount(), false);
			_diamondsText.SetTargetValue(PlayerState.GetDiamondsCount(), false);
		}

		/// <summary>
		/// Mirrors OnEnable one for one; any listener added there needs its removal here.
		/// </summary>
		private void OnDisable() {
			Messenger.RemoveListener (MessageKeys.ROBBERY_PURCHASED, OnIncomeChanged);
			Messenger.RemoveListener (MessageKeys.UPGRADE_PURCHASED, OnIncomeChanged);
			Messenger.RemoveListener (MessageKeys.MANAGER_CHANGED, OnIncomeChanged);
			
			Messenger.RemoveListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
			Messenger.RemoveListener(MessageKeys.DIAMONDS_UPDATED, OnDiamondsChanged);
		}
		/// <summary>
		/// Public so other code can ask for a refresh. It reads the whole active income of this
		/// location again rather than applying a difference.
		/// </summary>
		public void OnIncomeChanged() {
			_incomeText.SetTargetValue(IncomeUtils.GetActiveIncomePerSecond(_locationDataContainer), true);
		}

		private void OnMoneyChanged(Bundle bundle) {
			// Each money message starts its own coroutine, so several delayed changes can be
			// pending at once. Each one applies the bundle's change value, not the total read in
			// OnEnable.
			StartCoroutine(ChangeMoneyValue(bundle));
		}

		private void OnDiamondsChanged(Bundle bundle) {
			StartCoroutine(ChangeDiamondsValue(bundle));
		}

		private void ShowSettingsDialog() {
			FindObjectOfType<MafiaDialogsContainer>().ShowSettingsDialog();
		}

		private void ShowChestsDialog() {
			FindObjectOfType<MafiaDialogsContainer>().ShowChestsListDialog();
		}

		private void ShowShop() {
			FindObjectOfType<MafiaDialogsContainer>().ShowShopDialog();
		}

		private void ShowPremShop() {
			FindObjectOfType<MafiaDialogsContainer>().ShowPremShopDialog();
		}

		private void ShowBonusesDialog() {
			FindObjectOfType<MafiaDialogsContainer>().ShowBonusesDialog(_bonusesController);
		}

		private void ShowDailyPrizesDialog() {
			FindObjectOfType<MafiaDialogsContainer>().ShowDailyPrizesDialog();
		}

		private void ShowStatsDialog() {
			// Needs a LocationController in the scene; its data, location and view setups are
			// passed straight to the stats dialog.
			LocationController locationController = FindObjectOfType<LocationController>();
			FindObjectOfType<MafiaDialogsContainer>().ShowStatsDialog(locationController.LocationData, locationController.Location, locationController.WorkplacesViewSetup, locationController.ManagersViewSetup);
		}

		private void ShowWantedPersonsDialog() {
			FindObjectOfType<MafiaDialogsContainer>().ShowWantedPersonsListDialog(null);
		}

		/// <summary>
		/// The bundle's delay decides the outcome. A positive delay waits that many seconds before
		/// applying, zero applies at once, and a negative delay drops the change entirely. For
		/// example, a delay of 0.5 shows the new money half a second after the message.
		/// </summary>
		private IEnumerator ChangeMoneyValue(Bundle bundle) {
			float delay = bundle.Get<float>(MessageKeys.VALUE_UPDATE_DELAY);
			if (delay > 0) {
				yield return new WaitForSeconds(delay);
			}
			else if (delay < 0) {
				yield break;
			}

			_moneyText.ChangeTargetValue(bundle.Get<double>(MessageKeys.MONEY_CHANGE_VALUE), true);
		}

		/// <summary>
		/// Follows the same delay rules as ChangeMoneyValue, but the change is read as a long for
		/// the integer diamond counter.
		/// </summary>
		private IEnumerator ChangeDiamondsValue(Bundle bundle) {
			float delay = bundle.Get<float>(MessageKeys.VALUE_UPDATE_DELAY);
			if (delay > 0) {
				yield return new WaitForSeconds(delay);
			}
			else if (delay < 0) {
				yield break;
			}
			
			_diamondsText.ChangeTargetValue(bundle.Get<long>(MessageKeys.DIAMONDS_CHANGE_VALUE), true);
		}

		private void PlayVideo() {
			// OnVideoShown is the callback, so nothing changes unless AdsHelper invokes it.
			Context.AdsHelper.PlayVideo(OnVideoShown);
		}

		/// <summary>
		/// Resumes a speed-up still running from an earlier session. 600000000 ticks at 100 ns each
		/// is 60 s, i.e. one minute; a start at T leaves T + 600000000 - now ticks. With no saved
		/// time the sum is far in the past, so nothing resumes.
		/// </summary>
		private void CheckSpeedUp() {
			// Example: a speed-up started 20 s ago saved T = now - 200000000, so ticksLeft =
			// 400000000 and the timer resumes with 40 s.
			long ticksLeft = Context.DataHelper.GetLong(FindObjectOfType<LocationController>().Location.Type.ToString() + LAST_SPEED_UP_TIME) + TimeSpan.TicksPerMinute - DateTime.UtcNow.Ticks;
			if (ticksLeft > 0) {
				Context.MusicPlayer.MusicChangeSpeed(1.3f, 0f);
				_speedUpTitle.SetActive(false);
				_speedUpTimer.gameObject.SetActive(true);
				_speedUpTimer.StartCountdown(DateTime.UtcNow.Ticks, ticksLeft);
				// When the countdown ends, SpeedUpButtonReset undoes each change made in this
				// block.
				_speedUpTimer.OnCountdownEnd += SpeedUpButtonReset;
				_speedUpButton.interactable = false;
				// Matches the call in OnVideoShown, so a resumed speed-up is active just like a
				// new one.
				FindObjectOfType<LocationController>().SetSpeedUpActive(true);
			}
		}

		/// <summary>
		/// Saves the start time before starting the timer, so a restart within the minute resumes
		/// through CheckSpeedUp.
		/// </summary>
		private void OnVideoShown() {
			Context.MusicPlayer.MusicChangeSpeed(1.3f, 2f);
			
			_speedUpTitle.SetActive(false);
			_speedUpTimer.gameObject.SetActive(true);
			Context.DataHelper.SetLong(FindObjectOfType<LocationController>().Location.Type.ToString() + LAST_SPEED_UP_TIME, DateTime.UtcNow.Ticks);
			// Starts a full minute, the same length CheckSpeedUp counts from the saved time. A
			// restart partway through therefore resumes only the rest of this minute.
			_speedUpTimer.StartCountdown(DateTime.UtcNow.Ticks, TimeSpan.TicksPerMinute);
			_speedUpTimer.OnCountdownEnd += SpeedUpButtonReset;
			_speedUpButton.interactable = false;
			FindObjectOfType<LocationController>().SetSpeedUpActive(true);
		}

		/// <summary>
		/// Reached through the timer's OnCountdownEnd. It restores the button, title, timer and
		/// normal music, and switches the LocationController's speed-up off.
		/// </summary>
		private void SpeedUpButtonReset() {
			_speedUpButton.interactable = true;
			Context.MusicPlayer.MusicChangeSpeed(1f, 2f);
			
			_speedUpTitle.SetActive(true);
			_speedUpTimer.gameObject.SetActive(false);
			FindObjectOfType<LocationController>().SetSpeedUpActive(false);
		}
	}
}
