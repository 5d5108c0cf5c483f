/*
 * Credits money earned while the app was away. Away time is stored as a running total of ticks in
 * saved prefs, added by AppendDuration on Awake, Start and every resume. ProcessPassiveIncome then
 * uses that total once per pause: it empties the total, asks IncomeUtils for the income, and shows
 * a dialog whose buttons lead to a normal collect or an ad-doubled collect. Both collect paths end
 * in the CollectPassiveIncome coroutine, which credits PlayerState and broadcasts the result.
 */
using System;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.PremShop;
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using UnityEngine;

namespace Mafia.App.Common {

public class IncomeHelper : MonoBehaviour {
  
  /// <summary>
  /// PAUSE_DURATION_PREF holds the away time gathered so far, in ticks.
  /// LAST_DURATION_APPEND_TIME_PREF holds the tick stamp of the last append, so the same span is
  /// never counted twice.
  /// </summary>
  private const string PAUSE_DURATION_PREF = "IncomeHelper_pause_duration";
  private const string LAST_DURATION_APPEND_TIME_PREF = "IncomeHelper_last_duration_append_time";

  [SerializeField] private LocationDataContainer _locationDataContainer;
  [SerializeField] private GameObject _x2Object;

  /// <summary>
  /// Set once the income dialog has been shown, and cleared on pause, so that the dialog appears at
  /// most once per pause.
  /// </summary>
  private bool _passiveIncomeProcessed;
  
  private void Awake() {
    if (GetComponent<Context>().Redundant) {
      return;
    }
    AppendDuration();
  }
  
  private void Start() {
    if (GetComponent<Context>().Redundant) {
      return;
    }
    AppendDuration();
    ProcessPassiveIncome();
  }

  private void OnApplicationPause(bool pause) {
    if (GetComponent<Context>().Redundant) {
      return;
    }
    // Unity calls Start only after the component is enabled, and this resume path is also gated by
    // enabled, so no income is processed before MafiaContext.ActivateHelpers runs.
    if (pause) {
      _passiveIncomeProcessed = false;
    } else {
      AppendDuration();
      if (enabled) {
        ProcessPassiveIncome();
      }
    }
  }

  private void AppendDuration() {
    // The later of the pause time and the last append is used. For example, a pause at 10:00 and
    // an Awake at 10:30 add 30 minutes and move the stamp to 10:30, so the Start call a second
    // later adds only one second.
    long pauseTime = Math.Max(MafiaContext.DataHelper.GetPauseTime(), MafiaContext.DataHelper.GetLong(LAST_DURATION_APPEND_TIME_PREF));
    if (pauseTime == 0) {
      return;
    }
    long currentTime = DateTime.UtcNow.Ticks;
    long duration = currentTime - pauseTime;
    MafiaContext.DataHelper.AppendLong(PAUSE_DURATION_PREF, duration);
    MafiaContext.DataHelper.SetLong(LAST_DURATION_APPEND_TIME_PREF, currentTime);
  }

  private void ProcessPassiveIncome() {
    if (_passiveIncomeProcessed) {
      return;
    }
    long duration = MafiaContext.DataHelper.GetLong(PAUSE_DURATION_PREF);
    MafiaContext.DataHelper.SetLong(PAUSE_DURATION_PREF, 0);
    // The total has already been reset to zero above, so a gap shorter than 600000000 ticks (60
    // seconds) is dropped and not carried over to the next resume.
    if (duration < TimeSpan.TicksPerMinute) {
      return;
    }
    double income = IncomeUtils.GetPassiveIncome(duration, _locationDataContainer);
    if (income == 0) {
      return;
    }
    FindObjectOfType<MafiaDialogsContainer>().ShowGetPassiveIncomeDialog(duration, income, CollectRegularPassiveIncome, CollectX2PassiveIncome);
    _passiveIncomeProcessed = true;
  }
  
  private void CollectRegularPassiveIncome(Dialog dialog, long duration, double income) {
    StartCoroutine(CollectPassiveIncome(duration, income));
    dialog.Hide();
  }

  private void CollectX2PassiveIncome(Dialog dialog, long duration, double income) {
    // The doubled amount is credited, and the dialog closed, only inside the ad callback. If the
    // video never completes, the dialog stays open.
    Context.AdsHelper.PlayVideo(() => {
      StartCoroutine(CollectPassiveIncome(duration, income * 2));
      dialog.Hide();
    });
  }

  private System.Collections.IEnumerator CollectPassiveIncome(long duration, double income) {
    GameObject mainCanvas = GameObject.FindWithTag("MainCanvas");
    PlayerState.AppendMoneyCount(income);
    FindObjectOfType<Ui.IncomeMoneyEffectController>().Show(30, mainCanvas.transform.position, 400, 1, false);
    // With the X2_PASSIVE_INCOME purchase, the same amount is credited a second time after 3
    // seconds. A base of 100 becomes 200 after the ad, and the purchase then adds another 200.
    if (PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_PASSIVE_INCOME)) {
      yield return new WaitForSeconds(3);
      // Checked again after the wait, because the canvas may have been destroyed in the meantime.
      if (mainCanvas != null) {
        GameObject x2Object = Instantiate(_x2Object, mainCanvas.transform);
        x2Object.transform.SetAsFirstSibling();
        PlayerState.AppendMoneyCount(income);
        Ui.IncomeMoneyEffectController effectController = FindObjectOfType<Ui.IncomeMoneyEffectController>();
        if (effectController != null) {
          effectController.Show(30, mainCanvas.transform.position, 400, 1, false);
        }
        yield return new WaitForSeconds(1.5f);
        if (x2Object != null) {
          Destroy(x2Object);
        }
      }
    }
    // The broadcast reports one credit of income, without the purchase repeat. The duration is
    // converted from ticks to seconds (10000000 ticks per second).
    Messenger.Broadcast(MessageKeys.PASSIVE_INCOME_COLLECTED, new Bundle()
      .Set(MessageKeys.PASSIVE_INCOME_VALUE, income)
      .Set(MessageKeys.DURATION_VALUE, duration / (double) TimeSpan.TicksPerSecond)
    );
  }

  public LocationDataContainer LocationDataContainer => _locationDataContainer;

}

}
