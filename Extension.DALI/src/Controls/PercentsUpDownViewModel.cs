/*
 * Backs an up-down control for a value from 0 to 255 and shows it alongside its percentage of that
 * range. Format recomputes the cached _percents on every display. Confirmation strips spaces from
 * the typed text and matches it as a plain number, a bare percentage or the full "value
 * (percent%)" form. A percentage is scaled back to the raw range, and the result is passed through
 * the base class's OnValueChanged.
 */
using System;
using System.Text.RegularExpressions;
using lanleLor.GUI.ViewModels;

namespace Extension.DALI.Controls
{
    public class PercentsUpDownViewModel : UpDownViewModelBase<int>
    {
        protected readonly string Symbol;
        /// <summary>
        /// Holds the last percentage that was formatted or parsed; OnFullTextConfirm compares the
        /// typed percentage against it.
        /// </summary>
        private int _percents;

        public PercentsUpDownViewModel(int step) : base(step)
        {
            Symbol = "%";
            Initialize();
        }

        protected override string Format(int value)
        {
            _percents = GetConvertedValue(value);
            // For example, 128 is shown as "128 (50%)".
            return $"{value} ({_percents}{Symbol})";
        }

        protected sealed override void Initialize()
        {
            Minimum = 0;
            Maximum = 255;
            Value = Minimum;
            InternalValue = Minimum;
            Value = OnValueChanged(Value);
        }

        protected override void IncrementValue()
        {
            // Steps move only InternalValue; IsCurrentValueChanged then reports whether it differs
            // from Value.
            InternalValue += Step;
        }

        protected override void DecrementValue()
        {
            InternalValue -= Step;
        }

        protected override bool IsCurrentValueChanged()
        {
            return Value != InternalValue;
        }

        protected override void ConfirmValue()
        {
            // The forms are tried in this order: "42" or "-5", then "50%", then "128(50%)".
            var numberRegex = new Regex(@"^(?<number>-?[0-9]*)$");
            var percentRegex = new Regex($@"^(?<percent>[0-9]*){Symbol}$");
            var fullTextRegex = new Regex($@"^(?<number>[0-9]*)\((?<percent>[0-9]*){Symbol}\)$");

            Match match;
            var textWithoutSpaces = Text.Replace(" ", "");
            if ((match = numberRegex.Match(textWithoutSpaces)).Success)
                OnValueConfirm(match);
            else if ((match = percentRegex.Match(textWithoutSpaces)).Success)
                OnPercentConfirm(match);
            else if ((match = fullTextRegex.Match(textWithoutSpaces)).Success)
                OnFullTextConfirm(match);
            // This runs even when no pattern matched or parsing failed, so Value is re-applied
            // unchanged.
            Value = OnValueChanged(Value);
        }

        private int GetConvertedValue(int value)
        {
            // For example, 64 gives 100 × 64 / 255 ≈ 25.1, which rounds to 25.
            return (int)Math.Round(100.0 * (value - Minimum) / (Maximum - Minimum));
        }

        private int GetConvertedPercent()
        {
            // For example, 50% gives 127.5, which Math.Round's round-to-even turns into 128.
            return (int)Math.Round((_percents - Minimum) * (Maximum - Minimum) / 100.0);
        }

        private int Parse(string value)
        {
            return int.Parse(value);
        }

        private void OnValueConfirm(Match match)
        {
            var value = match.Groups["number"].Value;
            // Empty text also matches the number pattern, so it is ignored here together with
            // "-0".
            if (value == "" || value == "-0") return;
            if (!int.TryParse(value, out var confirmedValue)) return;
            Value = confirmedValue;
        }

        private void OnPercentConfirm(Match match)
        {
            var percent = match.Groups["percent"].Value;
            if (!int.TryParse(percent, out var parsedPercent)) return;
            _percents = parsedPercent;
            Value = GetConvertedPercent();
            // The text is rewritten in full form, so "50%" becomes "128 (50%)".
            Text = Value + " (" + _percents + Symbol + ")";
        }

        private void OnFullTextConfirm(Match match)
        {
            var value = match.Groups["number"].Value;
            var percent = match.Groups["percent"].Value;
            // A changed number takes priority and the percentage is ignored; for example,
            // "100(50%)" with Value 128 sets Value to 100.
            if (value != Value.ToString())
            {
                if (!int.TryParse(value, out var confirmedValue)) return;
                Value = confirmedValue;
                return;
            }

            // A percentage is applied only when the number is unchanged and the percentage differs
            // from the cached one.
            if (percent == _percents.ToString()) return;
            if (!int.TryParse(percent, out var parsedPercent)) return;
            _percents = parsedPercent;
            Value = GetConvertedPercent();
            Text = Value + " (" + _percents + Symbol + ")";
        }
    }
}
