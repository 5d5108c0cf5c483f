/*
 * Shows how far the current location's one-hour speed-up cooldown has run and makes the play
 * button usable only after it expires. The time of the last use is read per location type from the
 * data helper as UTC ticks.
 */
using System;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Dialogs
{
    public class ViewVideoDialogController : Mafia.Library.Dialogs.ThreeButtonDialog
    {
        /// <summary>
        /// Suffix appended to the location type name to form the per-location storage key.
        /// </summary>
        private const string LAST_SPEED_UP_TIME = "_last_speed_up_time";

        [SerializeField]
        private ResizeProgressBar _progressBar;
        [SerializeField]
        private Button _playButton;
        [SerializeField]
        private Material _playButtonMaterial;

        
        private void Start()
        {
            base.Start();
            UpdateProgress();
        }


        private void UpdateProgress()
        {
            var locationType = FindObjectOfType<LocationController>().Location.Type;
            var lastTime = Context.DataHelper.GetLong(locationType.ToString() + LAST_SPEED_UP_TIME);
            // Zero means no speed-up time is stored: the bar is set empty and the button state is
            // left unchanged.
            if (lastTime == 0)
            {
                _progressBar.SetProgress(0);
                return;
            }
            var nextAvailableTimeTicks = lastTime + TimeSpan.TicksPerHour;
            var currentTicks = DateTime.UtcNow.Ticks;
            // Example: a last use 15 minutes ago leaves an offset of 45 minutes, 0.75 of an hour,
            // so the bar shows 0.25 and the button is disabled and loses its material.
            var offset = nextAvailableTimeTicks - currentTicks;
            if (offset > 0)
            {
                var timeOffset = offset / ((float) TimeSpan.TicksPerHour);
                _progressBar.SetProgress(1 - timeOffset);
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
