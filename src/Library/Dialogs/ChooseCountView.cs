/*
 * Lets the user pick a whole-number count between a minimum and a maximum with less and more
 * buttons, and shows the count plus an optional rate and a result derived from count and rate.
 * Setup stores the rate, the range and an optional calculator, starts the count at the maximum and
 * refreshes. Every later change goes through SetCount, which clamps the value, redraws and raises
 * OnCountChanged with the count and rate. Without a fixed ChangeStep, each button press moves by a
 * power of ten matched to the size of the current count. Setup should run before the buttons are
 * used, because the bounds stay at zero until then.
 */
using Mafia.Library.Utils;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.Dialogs
{
    public class ChooseCountView : MonoBehaviour
    {
        /// <summary>
        /// Listeners receive the count after clamping and the rate last passed to Setup.
        /// </summary>
        public delegate void CountChangeHandler(long count, float rate);

        /// <summary>
        /// Turns count and rate into the number shown in _resultValueText; when none is given,
        /// UpdateView uses MathA.Ceil(Count * Rate) instead.
        /// </summary>
        public delegate long ResultValueCalculator(long count, float rate);

        /// <summary>
        /// Null unless Setup received a calculator.
        /// </summary>
        private ResultValueCalculator _calcResultValue;

        [SerializeField]
        private LocalizedText _countText;

        [SerializeField]
        private string _countTextKey;

        [SerializeField]
        private Button _lessButton;

        /// <summary>
        /// Bounds used by SetCount's clamp; both are zero until Setup assigns them.
        /// </summary>
        private long _maxCount;

        private long _minCount;

        [SerializeField]
        private Button _moreButton;

        [SerializeField]
        [Tooltip("Can be null")]
        private LocalizedText _rateText;

        [SerializeField]
        private string _rateTextKey;

        [SerializeField]
        private string _resultTextKey;

        [SerializeField]
        [Tooltip("Can be null")]
        private LocalizedText _resultValueText;

        /// <summary>
        /// Set only by Setup, which uses the maximum, and by SetCount, which clamps, so it stays
        /// within the configured range.
        /// </summary>
        public long Count { get; private set; }
        public float Rate { get; private set; }

        /// <summary>
        /// The rate label is written only in Setup, and UpdateView redraws only the count and
        /// result texts, so a new rate key shows on the next Setup call.
        /// </summary>
        public string RateTextKey
        {
            get => _rateTextKey;
            set
            {
                _rateTextKey = value;
                UpdateView();
            }
        }

        public string CountTextKey
        {
            get => _countTextKey;
            set
            {
                _countTextKey = value;
                UpdateView();
            }
        }

        public string ResultTextKey
        {
            get => _resultTextKey;
            set
            {
                _resultTextKey = value;
                UpdateView();
            }
        }

        public LocalizedText CountText => _countText;

        /// <summary>
        /// When nonzero, More and Less move by exactly this amount; zero selects the
        /// magnitude-based steps.
        /// </summary>
        public long ChangeStep { get; set; }

        public event CountChangeHandler OnCountChanged;

        protected virtual void Start()
        {
            // Both buttons route through SetCount, so clamping and the change event apply to every
            // press.
            _lessButton.onClick.AddListener(Less);
            _moreButton.onClick.AddListener(More);
        }

        public void Setup(float rate, long minCount, long maxCount, ResultValueCalculator calcResultValue = null)
        {
            Rate = rate;
            if (_rateText != null) _rateText.SetText(_rateTextKey, rate);

            _minCount = minCount;
            _maxCount = maxCount;
            _calcResultValue = calcResultValue;

            // The count starts at the maximum, not the minimum, and listeners are notified at once
            // so they can show the initial value.
            Count = _maxCount;
            UpdateView();

            OnCountChanged?.Invoke(Count, Rate);
        }

        protected virtual void UpdateView()
        {
            // With no key, the count's string form is passed with a plain "{0:0}" pattern.
            if (!string.IsNullOrEmpty(_countTextKey))
                _countText.SetText(_countTextKey, Count);
            else _countText.SetText("{0:0}", Count.ToString());

            Debug.Log("[CCV] UpdateView : " + Count + "; " + (_resultValueText != null) + "; " + (_calcResultValue == null) +
                      "; " + MathA.Ceil(Count * Rate) + "; ");

            if (_resultValueText != null)
            {
                // The product is computed as a float before rounding; for example, Count 3 and
                // Rate 2.5 give 7.5, which is passed to MathA.Ceil.
                var result = _calcResultValue == null ? MathA.Ceil(Count * Rate) : _calcResultValue(Count, Rate);
                _resultValueText.SetText(_resultTextKey, result);
            }
        }

        private void More()
        {
            if (ChangeStep != 0)
            {
                SetCount(Count + ChangeStep);
                return;
            }

            // The step grows with the count: below 10 it adds 1, from 10 to 99 it adds 10, and so
            // on; for example, 95 becomes 105, and the next press adds 100 to make 205.
            if (Count < 10) SetCount(Count + 1);
            else if (Count < 100) SetCount(Count + 10);
            else if (Count < 1000) SetCount(Count + 100);
            else if (Count < 10000) SetCount(Count + 1000);
            else if (Count < 100000) SetCount(Count + 10000);
            else if (Count < 1000000) SetCount(Count + 100000);
            else if (Count < 10000000) SetCount(Count + 1000000);
            else if (Count < 100000000) SetCount(Count + 10000000);
            else SetCount(Count + 100000000);
        }

        private void Less()
        {
            if (ChangeStep != 0)
            {
                SetCount(Count - ChangeStep);
                return;
            }

            // Uses <= so that a count exactly on a power of ten steps down by the smaller amount:
            // 100 becomes 90, while 101 falls in the next band and becomes 1.
            if (Count <= 10) SetCount(Count - 1);
            else if (Count <= 100) SetCount(Count - 10);
            else if (Count <= 1000) SetCount(Count - 100);
            else if (Count <= 10000) SetCount(Count - 1000);
            else if (Count <= 100000) SetCount(Count - 10000);
            else if (Count <= 1000000) SetCount(Count - 100000);
            else if (Count <= 10000000) SetCount(Count - 1000000);
            else if (Count <= 100000000) SetCount(Count - 10000000);
            else SetCount(Count - 100000000);
        }

        public void SetCount(long count)
        {
            // Out-of-range values snap to the nearest bound, so pressing More at the maximum
            // leaves Count unchanged but still redraws and fires OnCountChanged.
            Count = MathA.Clamp(count, _minCount, _maxCount);
            UpdateView();
            OnCountChanged?.Invoke(Count, Rate);
        }
    }
}
