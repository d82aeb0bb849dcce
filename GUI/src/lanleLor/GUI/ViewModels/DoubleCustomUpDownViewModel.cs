/*
 * Decimal spin box with unit and Write/Reset buttons (see CustomUpDownViewModel); steps by 0.1.
 */
using System;

namespace lanleLor.GUI.ViewModels
{
    public class DoubleCustomUpDownViewModel : CustomUpDownViewModel<double>
    {
        /// <summary>
        /// The limits span the whole double range, so no bound narrows what can be typed or stepped
        /// to.
        /// </summary>
        public DoubleCustomUpDownViewModel() : base(0.1)
        {
            Minimum = double.MinValue;
            Maximum = double.MaxValue;
        }

        protected override bool TryParse(string text, out double value)
        {
            // This double.TryParse overload uses the current culture, so the decimal separator the
            // user must type depends on it.
            return double.TryParse(text, out value);
        }

        protected override double Add(double value, double step)
        {
            // Rounding to 2 places removes binary drift, for example 0.2 + 0.1 gives
            // 0.30000000000000004, which rounds to 0.3.
            return Math.Round(value + step, 2);
        }

        protected override double Subtract(double value, double step)
        {
            return Math.Round(value - step, 2);
        }
    }
}
