using Mafia.App.Common;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.Library.Common;
using Mafia.Library.Data;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Dialogs
{
    /// <summary>
    /// Shows how far the per-location video speed-up cooldown has run and enables play only once it
    /// is over.
    /// </summary>
    public class ViewVideoDialogController : ThreeButtonDialog
    {
        private const string LAST_SPEED_UP_TIME = "_last_speed_up_time";

        [SerializeField]
        private ResizeProgressBar _progressBar;
        [SerializeField]
        private Button _playButton;
        [SerializeField]
        private Material _playButtonMaterial;

        void Start()
        {
            base.Start();
        }

        private void UpdateProgress()
        {
            DataHelper dataHelper = Context.DataHelper;

            // The cooldown key is per location, e.g. the location type name followed by
            // "_last_speed_up_time".
            long lastSpeedUpTime = dataHelper.GetLong(FindObjectOfType<LocationController>().Location.Type.ToString() + LAST_SPEED_UP_TIME);

            // Zero means no speed-up yet for this location; the bar is emptied and the button left
            // as it is.
            if (lastSpeedUpTime == 0)
            {
                _progressBar.SetProgress(0);

                return;
            }

            // 36,000,000,000 ticks is one hour, so a positive value is the time left in the
            // cooldown.
            long ticksDifference = lastSpeedUpTime + 36000000000L - DateTime.UtcNow.Ticks;
            if (ticksDifference > 0)
            {
                // Hours left as a fraction; 30 minutes left gives 0.5 and a half-full bar.
                float remainingHoursCount = ticksDifference / 36e+9f;

                _progressBar.SetProgress(1.0f - remainingHoursCount);

                _playButton.interactable = false;
                _playButton.image.material = null;
            }
            else
            {
                _progressBar.SetProgress(0);

                _playButton.interactable = true;
                _playButton.image.material = _playButtonMaterial;
            }
        }
    }
}
