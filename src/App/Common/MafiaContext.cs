/*
 * The app's Context component. On Awake it stores static references to its sibling helper
 * components, starts or activates the Facebook SDK, and checks Firebase dependencies in the
 * background. It also shows a one-time prize dialog when a paid upgrade is applied.
 * RequireComponent keeps the data helper and income helper on the same GameObject.
 */
using Firebase;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.PremShop;
using Mafia.App.Ui;
using Mafia.App.Ui.Prizes;
using Mafia.Library;
using Mafia.Library.Common;
using Facebook.Unity;
using UnityEngine;

namespace Mafia.App.Common {

[RequireComponent(typeof(MafiaDataHelper))]
[RequireComponent(typeof(IncomeHelper))]
public class MafiaContext : Mafia.Library.Common.Context {

  [SerializeField] private PremPurchasesSetup _premPurchasesSetup;

  /// <summary>
  /// Exposes the base Context's static DataHelper, cast to the app's subclass so that app queries
  /// are available.
  /// </summary>
  public static new MafiaDataHelper DataHelper => (MafiaDataHelper) Mafia.Library.Common.Context.DataHelper;
  public static IncomeHelper IncomeHelper { get; private set; }
  public static DailySurpriseController DailySurpriseController { get; private set; }
  public static GameController GameController { get; private set; }
  public static bool FirebaseAvailable { get; private set; }

  protected override void Awake() {
    base.Awake();
    if (Redundant) {
      return;
    }
    IncomeHelper = GetComponent<IncomeHelper>();
    DailySurpriseController = GetComponent<DailySurpriseController>();
    GameController = GetComponent<GameController>();
    // Init is called only once per process. On later Awakes the SDK is already up, and only the
    // app activation is logged.
    if (!FB.IsInitialized) {
      FB.Init(InitFbCallback, OnHideUnity);
    } else {
      FB.ActivateApp();
    }
    // The check runs asynchronously, so FirebaseAvailable stays false until the continuation runs.
    FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
      DependencyStatus dependencyStatus = task.Result;
      if (dependencyStatus == DependencyStatus.Available) {
        FirebaseAvailable = true;
      } else {
        Debug.LogError(
          string.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
        FirebaseAvailable = false;
      }
    });
  }

  /// <summary>
  /// These helpers do nothing until enabled here. IncomeHelper, for example, skips passive income
  /// on resume while disabled.
  /// </summary>
  public static void ActivateHelpers() {
    IncomeHelper.enabled = true;
    DailySurpriseController.enabled = true;
    GameController.enabled = true;
  }

  protected override void OnApplyPurchase(string sku) {
    base.OnApplyPurchase(sku);
    PremPurchase premPurchase = _premPurchasesSetup.Get(sku);
    PremPurchaseType type = premPurchase.Type;
    // Read before ApplyPurchase. isPreviousPayment is true only when the type was not owned yet,
    // so the prize dialog, the completion broadcast and analytics fire just on the first
    // application of an upgrade.
    bool isPreviousPayment = !PremPurchaseUtils.IsPurchased(type);
    PremPurchaseUtils.ApplyPurchase(_premPurchasesSetup, type);
    if (isPreviousPayment) {
      FindObjectOfType<MafiaDialogsContainer>().ShowGetPrizeDialog("PremPurchaseCompleted_dialog_title", "ok", new PrizeItem {
        PremPurchaseType = type
      }, () => {
        Messenger.Broadcast(MessageKeys.PREM_PURCHASE_COMPLETED, new Bundle()
          .Set(MessageKeys.PREM_PURCHASE_COMPLETED_VALUE, type)
        );
      });
      // PriceCents is divided by 100 to give a currency amount, for example 499 becomes 4.99.
      AnalyticsUtils.SendPremItemPurchased(premPurchase.Sku, premPurchase.PriceCents / 100f);
    }
  }

  private void InitFbCallback() {
    if (FB.IsInitialized) {
      FB.ActivateApp();
    } else {
      Debug.Log("Failed to Initialize the Facebook SDK");
    }
  }
  private void OnHideUnity(bool isGameShown) {
    // Freezes game time while the Facebook UI hides the game, and restores normal speed when the
    // game is shown again.
    Time.timeScale = isGameShown ? 1 : 0;
  }
}

}
