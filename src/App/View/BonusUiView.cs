/*
 * Shows a bonus's image and duration, taken from a stored Bonus, a setup entry, or an index into
 * the setup's bonus list, optionally with the duration divided. The image and the text are each
 * optional and are skipped when not assigned.
 */
using System;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.View
{
    public class BonusUiView : MonoBehaviour
    {
        [SerializeField]
        private Image _fullImage;
        [SerializeField]
        private LocalizedText _durationText;
        [SerializeField]
        private BonusesSetup _bonusesSetup;

        public void Setup(Bonus bonus)
        {
            if (_fullImage != null)
            {
                _fullImage.sprite = _bonusesSetup.GetBonusData(bonus).FullImage;
            }
            SetDuration(bonus.Duration);
        }

        public void Setup(BonusData data)
        {
            if (_fullImage != null)
            {
                _fullImage.sprite = data.FullImage;
            }
            SetDuration(data.Duration);
        }

        public void Setup(long bonusNumber)
        {
            // The number indexes BonusesData directly.
            Setup(_bonusesSetup.BonusesData[bonusNumber]);
        }

        public void Setup(long bonusNumber, long durationDivider)
        {
            var data = _bonusesSetup.BonusesData[bonusNumber];

            if (_fullImage != null)
            {
                _fullImage.sprite = data.FullImage;
            }
            
            // A divider of 0 shows the full duration instead of dividing by zero; a 30-minute
            // bonus with divider 2 shows 15 minutes.
            if (durationDivider != 0)
            {
                SetDuration(data.Duration / durationDivider);
            }
            else
            {
                SetDuration(data.Duration);
            }

        }
        
        private void SetDuration(long duration)
        {
            if (_durationText != null)
            {
                // Durations are in ticks, and only whole seconds beyond full minutes count. 120 s
                // shows 2 in the minutes format; 90 s shows 1 and 30 in the minutes-and-seconds
                // format.
                if (duration % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond == 0)
                {
                    _durationText.SetText("BonusesDialog_bonus_duration_format_mm", duration / TimeSpan.TicksPerMinute);
                }
                else
                {
                    _durationText.SetText("BonusesDialog_bonus_duration_format_mm_ss", duration / TimeSpan.TicksPerMinute, duration % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond);
                }
            }
        }
    }
}
