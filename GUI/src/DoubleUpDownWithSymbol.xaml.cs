/*
 * Edits a double with a trailing unit symbol. Input is parsed after the symbol is stripped, the
 * arrows step by 0.1, and values display with three decimals plus the symbol. Focusing the box
 * leaves only the bare number to edit.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls
{
    public partial class DoubleUpDownWithSymbol : UpDownBase<double>
    {
        public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register(
            "Symbol", typeof(string), typeof(DoubleUpDownWithSymbol), new UIPropertyMetadata(""));

        private static readonly double Step = Math.Round(0.1, 1);

        public string Symbol
        {
            get { return (string) GetValue(SymbolProperty); }
            set { SetValue(SymbolProperty, value); }
        }

        public DoubleUpDownWithSymbol()
        {
            InitializeComponent();
            // Opens the allowed range to every finite double.
            Minimum = Double.MinValue;
            Maximum = Double.MaxValue;
        }

        public override bool TryParse(string input, out double output)
        {
            var text = input.Trim();
            if (!string.IsNullOrEmpty(text) && text.EndsWith(Symbol, StringComparison.Ordinal))
            {
                // With Symbol "m", " 1.25 m" trims to "1.25 m" and becomes "1.25 ".
                // Double.TryParse accepts the leftover space because its default style allows
                // trailing whitespace.
                text = text.Remove(text.Length - Symbol.Length);
            }

            return Double.TryParse(text, out output);
        }

        public override double IncrementValue(double input)
        {
            // Rounding absorbs binary drift: 0.2 + 0.1 gives 0.30000000000000004, which is stored
            // as 0.3.
            return Math.Round((input + Step), 3);
        }

        public override double DecrementValue(double input)
        {
            return Math.Round((input - Step), 3);
        }

        protected override string ToString(double value)
        {
            // 0.3 with Symbol "m" shows as "0.300 m", using the current culture's decimal
            // separator.
            return string.Format("{0:" + "0.000" + "} {1}", value, Symbol);
        }

        protected override void OnGotFocusEvent()
        {
            var text = TextBox.Text.Trim();
            if (string.IsNullOrEmpty(text) || text.LastIndexOf(Symbol) !=
                text.Length - Symbol.Length)
            {
                return;
            }

            text = text.Remove(text.Length - Symbol.Length);
            TextBox.Text = text;
        }
    }
}
