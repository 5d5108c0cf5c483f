using System;

namespace Mafia.Library.View
{
    /// <summary>
    /// Shows a long on the Text or TMP_Text of its object; an animated change counts towards the
    /// new value in whole steps over half a second.
    /// </summary>
    public class CounterText : DoubleCounterText
    {
        public void SetTargetValue(long value, bool animate)
        {
            base.SetTargetValue(value, animate);
        }

        public void ChangeTargetValue(long delta, bool animate)
        {
            base.ChangeTargetValue(delta, animate);
        }

        public void SetCustomFormatter(Func<long, string> formatter)
        {
            base.SetCustomFormatter(value => formatter((long) value));
        }

        protected override double Step(double value)
        {
            return Math.Round(value);
        }
    }
}
