using System;
using UnityEngine;

namespace Mafia.Library.View
{
    /// <summary>
    /// Shows a long on the Text or TMP_Text of its object; an animated change counts towards the
    /// new value over half a second.
    /// </summary>
    public class CounterText : MonoBehaviour
    {
        private const float ANIMATION_DURATION = 0.5f;

        private Func<long, string> _formatter = value => LargeNumber.ToString(value);
        private long _shownValue;
        private long _startValue;
        private long _targetValue;
        private float _elapsed;
        private bool _animating;

        public void SetTargetValue(long value, bool animate)
        {
            _targetValue = value;
            _startValue = _shownValue;
            _elapsed = 0f;
            _animating = animate;
            if (!animate) Show(value);
        }

        public void ChangeTargetValue(long delta, bool animate)
        {
            SetTargetValue(_targetValue + delta, animate);
        }

        public void SetCustomFormatter(Func<long, string> formatter)
        {
            _formatter = formatter;
            Show(_shownValue);
        }

        private void Update()
        {
            if (!_animating) return;

            _elapsed += Time.deltaTime;
            var progress = Math.Min(1f, _elapsed / ANIMATION_DURATION);
            _animating = progress < 1f;
            Show(_startValue + (long) Math.Round((_targetValue - _startValue) * (double) progress));
        }

        private void Show(long value)
        {
            _shownValue = value;
            TextOutput.Write(gameObject, _formatter(value));
        }
    }
}
