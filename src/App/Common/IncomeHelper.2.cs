using Mafia.App.Dialogs;
using Mafia.App.Dialogs.Get_Passive_Income_Dialog;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.PremShop;
using Mafia.App.Ui;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using System;
using System.Collections;
using UnityEngine;

namespace Mafia.App.Common
{
    /// <summary>
    /// Measures time the game was away and, above one minute, offers the passive income earned
    /// meanwhile, optionally doubled by an ad.
    /// </summary>
    public class IncomeHelper : MonoBehaviour
    {
        private const string PAUSE_DURATION_PREF = "IncomeHelper_pause_duration";
        private const string LAST_DURATION_APPEND_TIME_PREF = "IncomeHelper_last_duration_append_time";

        [SerializeField]
        private LocationDataContainer _locationDataContainer;
        [SerializeField]
        private GameObject _x2Object;

        public LocationDataContainer LocationDataContainer
        {
            get
            {
                return _locationDataContainer;
            }
        }

        /// <summary>
        /// Stops the dialog from being shown twice in one session; cleared on pause so each resume
        /// may show it again.
        /// </summary>
        private bool _passiveIncomeProcessed;

        private void Awake()
        {
            if (GetComponent<Context>().Redundant)
            {
                return;
            }
            // Called in both Awake and Start; the second call adds only the few ticks between
            // them, since the append time is updated each call.
            AppendDuration();
        }

        private void Start()
        {
            if (GetComponent<Context>().Redundant)
            {
                return;
            }
            AppendDuration();
            ProcessPassiveIncome();
        }

        void OnApplicationPause(bool pause)
        {
            if (GetComponent<Context>().Redundant)
            {
                return;
            }
            if (pause)
            {
                _passiveIncomeProcessed = false;
            }
            else
            {
                AppendDuration();
                if (enabled)
                {
                    ProcessPassiveIncome();
                }
            }
        }

        private void AppendDuration()
        {
            // The later of the saved pause time and the last append time is used, so no span is
            // added twice.
            long lastAppendTime = Math.Max(MafiaContext.DataHelper.GetPauseTime(), MafiaContext.DataHelper.GetLong(LAST_DURATION_APPEND_TIME_PREF));
            // Zero means no time stored yet, as on first launch, and nothing is added.
            if (lastAppendTime == 0)
            {
                return;
            }

            long currentTime = DateTime.UtcNow.Ticks;

            long appendedDuration = currentTime - lastAppendTime;
            MafiaContext.DataHelper.AppendLong(PAUSE_DURATION_PREF, appendedDuration);
            MafiaContext.DataHelper.SetLong(LAST_DURATION_APPEND_TIME_PREF, currentTime);
        }

        private void ProcessPassiveIncome()
        {
            if (_passiveIncomeProcessed) return;

            long pauseDuration = MafiaContext.DataHelper.GetLong(PAUSE_DURATION_PREF);

            // The stored duration is reset before the checks, so short absences are dropped, not
            // saved up.
            MafiaContext.DataHelper.SetLong(PAUSE_DURATION_PREF, 0);

            // 600,000,000 ticks is 60 seconds; shorter absences give no payout.
            if (600000000L > pauseDuration)
            {
                return;
            }

            double passiveIncome = IncomeUtils.GetPassiveIncome(pauseDuration, _locationDataContainer);

            if (passiveIncome == 0)
            {
                return;
            }

            FindObjectOfType<MafiaDialogsContainer>().ShowGetPassiveIncomeDialog(pauseDuration, passiveIncome, CollectRegularPassiveIncome, CollectX2PassiveIncome);
            _passiveIncomeProcessed = true;
        }

        private void CollectRegularPassiveIncome(Dialog dialog, double income)
        {
            StartCoroutine(CollectPassiveIncome(income));
            dialog.Hide();
        }

        private void CollectX2PassiveIncome(Dialog dialog, double income)
        {
            Context.AdsHelper.PlayVideo(() =>
            {
                // Only paid once the video callback runs.
                StartCoroutine(CollectPassiveIncome(income * 2));
                dialog.Hide();
            });
        }

        private IEnumerator CollectPassiveIncome(double income)
        {
            GameObject mainCanvas = GameObject.FindWithTag("MainCanvas");

            PlayerState.AppendMoneyCount(income);
            FindObjectOfType<IncomeMoneyEffectController>().Show(30, mainCanvas.transform.position, 400, 1, false);

            // With the doubling purchase the same income is added a second time 3 seconds later
            // with its own effect.
            if (PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_PASSIVE_INCOME))
            {
                yield return new WaitForSeconds(3);

                // The canvas may be gone after the wait, e.g. after a scene change; then the
                // second payout is skipped.
                if (mainCanvas != null)
                {
                    GameObject x2Object = Instantiate(_x2Object, mainCanvas.transform);
                    x2Object.transform.SetAsFirstSibling();
                    PlayerState.AppendMoneyCount(income);
                    IncomeMoneyEffectController incomeMoneyEffectController = FindObjectOfType<IncomeMoneyEffectController>();
                    if (incomeMoneyEffectController != null)
                    {
                        incomeMoneyEffectController.Show(30, mainCanvas.transform.position, 400, 1, false);
                    }
                    yield return new WaitForSeconds(1.5f);
                    if (x2Object != null)
                    {
                        Destroy(x2Object);
                    }
                }
            }
        }
    }
}
