using System;
using Mafia.Library.Common;
using UnityEngine;

namespace Mafia.Library.View
{
    /// <summary>
    /// Shows a double on the Text or TMP_Text of its object; an animated change counts towards the
    /// new value over half a second.
    /// </summary>
    public class DoubleCounterText : MonoBehaviour
    {
        private const float ANIMATION_DURATION = 0.5f;

        private Func<double, string> _formatter = value => LargeNumber.ToString(value);
        private string _formatKey;
        private double _shownValue;
        private double _startValue;
        private double _targetValue;
        private float _elapsed;
        private bool _animating;

        public void SetTargetValue(double value, bool animate)
        {
            _targetValue = value;
            _startValue = _shownValue;
            _elapsed = 0f;
            _animating = animate;
            if (!animate) Show(value);
        }

        public void ChangeTargetValue(double delta, bool animate)
        {
            SetTargetValue(_targetValue + delta, animate);
        }

        public void SetCustomFormatter(Func<double, string> formatter)
        {
            _formatKey = null;
            _formatter = formatter;
            Show(_shownValue);
        }

        /// <summary>
        /// The formatted value is put as {0} into the locale text of formatKey.
        /// </summary>
        public void SetCustomFormatter(string formatKey, Func<double, string> formatter)
        {
            _formatKey = formatKey;
            _formatter = formatter;
            Show(_shownValue);
        }

        private void Update()
        {
            if (!_animating) return;

            _elapsed += Time.deltaTime;
            var progress = Math.Min(1f, _elapsed / ANIMATION_DURATION);
            _animating = progress < 1f;
            Show(progress < 1f ? Step(_startValue + (_targetValue - _startValue) * progress) : _targetValue);
        }

        /// <summary>
        /// The value shown on the way to the target.
        /// </summary>
        protected virtual double Step(double value)
        {
            return value;
        }

        private void Show(double value)
        {
            _shownValue = value;
            var text = _formatter(value);
            if (_formatKey != null && Context.LocaleHelper != null)
                text = string.Format(Context.LocaleHelper.GetText(_formatKey), text);
            TextOutput.Write(gameObject, text);
        }
    }
}
