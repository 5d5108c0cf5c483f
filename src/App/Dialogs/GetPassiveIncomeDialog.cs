/*
 * Shows how long the player was away and how much money was earned passively, with buttons for a
 * regular collect and a doubled collect. Setup stores the amount and two callbacks and formats the
 * duration. The button listeners added in Start pass this dialog and the stored amount to the
 * matching callback.
 */
using System;
using Mafia.Library;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Dialogs
{
    public class GetPassiveIncomeDialog : Dialog
    {
        [SerializeField] private LocalizedText _durationText;
        [SerializeField] private LocalizedText _moneyText;
        [SerializeField] private Button _regularCollectButton;
        [SerializeField] private Button _x2CollectButton;

        private double _moneyCount;
        private Action<GetPassiveIncomeDialog, double> _onRegularCollectClicked;
        private Action<GetPassiveIncomeDialog, double> _onX2CollectClicked;

        /// <summary>
        /// The listeners read the callbacks only when a button is clicked, so Setup may run before
        /// or after Start, but it must run before the first click.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            
            _regularCollectButton.onClick.AddListener(() =>
            {
                _onRegularCollectClicked(this, _moneyCount);
            });
            
            _x2CollectButton.onClick.AddListener(() =>
            {
                _onX2CollectClicked(this, _moneyCount);
            });
        }
        
        /// <summary>
        /// Callbacks typed for any Dialog can be stored in the GetPassiveIncomeDialog fields
        /// because Action is contravariant in its parameters.
        /// </summary>
        public void Setup(long duration, double moneyCount, Action<Dialog, double> onRegularCollectClicked, Action<Dialog, double> onX2CollectClicked)
        {
            _moneyCount = moneyCount;
            _onX2CollectClicked = onX2CollectClicked;
            _onRegularCollectClicked = onRegularCollectClicked;

            // The duration is in ticks, and the unit is chosen with strict comparisons. For
            // example, 25 hours shows 1 day, 1 hour, 0 minutes, while exactly 24 hours falls to
            // the hours format as 24 h 0 min.
            if (duration > TimeSpan.TicksPerDay)
            {
                _durationText.SetText(
                    "GetPassiveIncomeDialog_duration_format_dd_hh_mm",
                    duration / TimeSpan.TicksPerDay,
                    duration % TimeSpan.TicksPerDay / TimeSpan.TicksPerHour,
                    duration % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute
                );
            }
            else if (duration > TimeSpan.TicksPerHour)
            {
                _durationText.SetText(
                    "GetPassiveIncomeDialog_duration_format_hh_mm",
                    duration / TimeSpan.TicksPerHour,
                    duration % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute
                );
            }
            else
            {
                // Under an hour, minutes and seconds are shown, e.g. 125 seconds gives 2 and 5.
                _durationText.SetText(
                    "GetPassiveIncomeDialog_duration_format_mm_ss",
                    duration / TimeSpan.TicksPerMinute,
                    duration % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond
                );
            }

            // The amount is already formatted as a large number, so it is set as exact text rather
            // than as a localization key.
            _moneyText.SetExactText(LargeNumber.ToString(moneyCount));
        }
    }
}
