using System;
using UnityEngine;

namespace Mafia.Library.View
{
    /// <summary>
    /// Shows the time left until start + duration (UTC ticks) as hh:mm:ss on the Text or TMP_Text
    /// of its object, and raises OnCountdownEnd once when it reaches zero.
    /// </summary>
    public class CountdownTimer : MonoBehaviour
    {
        public event Action OnCountdownEnd;

        private long _startTicks;
        private long _durationTicks;
        private bool _running;
        private long _shownSeconds = -1;

        public void StartCountdown(long startTicks, long durationTicks)
        {
            _startTicks = startTicks;
            _durationTicks = durationTicks;
            _running = true;
            _shownSeconds = -1;
            UpdateCountdown();
        }

        /// <summary>
        /// Moves the start and keeps the duration; a countdown that already ended stays ended.
        /// </summary>
        public void ChangeStartTime(long startTicks)
        {
            _startTicks = startTicks;
            UpdateCountdown();
        }

        private void Update()
        {
            UpdateCountdown();
        }

        private void UpdateCountdown()
        {
            if (!_running) return;

            var ticksLeft = Math.Max(0L, _startTicks + _durationTicks - DateTime.UtcNow.Ticks);
            // Rounded up, so the text reads 00:00:00 only when the countdown ends.
            var secondsLeft = (ticksLeft + TimeSpan.TicksPerSecond - 1) / TimeSpan.TicksPerSecond;
            if (secondsLeft != _shownSeconds)
            {
                _shownSeconds = secondsLeft;
                TextOutput.Write(gameObject, string.Format("{0:00}:{1:00}:{2:00}", secondsLeft / 3600, secondsLeft / 60 % 60, secondsLeft % 60));
            }

            if (ticksLeft == 0)
            {
                _running = false;
                OnCountdownEnd?.Invoke();
            }
        }
    }
}
