/*
 * Spin box model for a 0–255 level that shows the level together with its percentage, as in "128
 * (50%)". Up and down steps move InternalValue by Step. ConfirmValue reads typed text as a plain
 * level, as a percentage, or as both, and sets Value from it. Format keeps the last shown
 * percentage in _percents, which OnFullTextConfirm compares against to tell which part the user
 * edited.
 */
using System.Text.RegularExpressions;
using System;
using lanleLor.GUI.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali
{
    public class PercentsUpDownViewModel : UpDownViewModelBase<int>
    {
        protected readonly string Symbol;

        private int _percents;

        public PercentsUpDownViewModel(int step)
            : base(step)
        {
            Symbol = "%";
            Initialize();
        }

        protected override string Format(int value)
        {
            _percents = GetConvertedValue(value);
            return string.Format("{0} ({1}{2})", value, _percents, Symbol);
        }

        /// <summary>
        /// Sealed because the constructor calls it, so the constructor always runs this version.
        /// </summary>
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
            InternalValue += Step;
        }

        protected override void DecrementValue()
        {
            InternalValue -= Step;
        }

        protected override bool IsCurrentValueChanged()
        {
            return !Value.Equals(InternalValue);
        }

        protected override void ConfirmValue()
        {
            var regexOnlyNumber = new Regex(@"^(?<number>-?[0-9]*)$");
            var regexOnlyPercents = new Regex(@"^(?<percent>[0-9]*)%$");
            // Spaces are removed before matching, so "128 ( 50 %)" matches the combined form.
            var regexComplex = new Regex(@"^(?<number>[0-9]*)\((?<percent>[0-9]*)%\)$");

            Match match;
            if ((match = regexOnlyNumber.Match(Text.Replace(" ", ""))).Success)
            {
                OnValueConfirm(match);
            }
            else if ((match = regexOnlyPercents.Match(Text.Replace(" ", ""))).Success)
            {
                OnPercentConfirm(match);
            }
            else if ((match = regexComplex.Match(Text.Replace(" ", ""))).Success)
            {
                OnFullTextConfirm(match);
            }
            else
            {
                Text.Replace(" ", "");
            }
            Value = OnValueChanged(Value);
        }

        private int GetConvertedValue(int value)
        {
            // Level to percentage: 128 gives 100 × 128 / 255 = 50.2, rounded to 50, and 255 gives
            // 100.
            return (int)Math.Round(100d * (value - Minimum) / (Maximum - Minimum));
        }

        private int GetConvertedPercent()
        {
            // Percentage to level: 50 gives 50 × 255 / 100 = 127.5, which Math.Round's default
            // half-to-even rounding turns into 128.
            return (int)Math.Round((_percents - Minimum) * (Maximum - Minimum) / 100d);
        }

        private int Parse(string value)
        {
            return int.Parse(value);
        }

        private void OnValueConfirm(Match match)
        {
            var numberGroup = match.Groups["number"].Value;
            // An empty number or "-0" leaves Value unchanged.
            if (numberGroup != "" && numberGroup != "-0")
            {
                var val = Parse(numberGroup);
                Value = val;
            }
        }

        private void OnPercentConfirm(Match match)
        {
            var percentGroup = match.Groups["percent"].Value;
            if (percentGroup == "")
            {
                return;
            }
            _percents = Parse(percentGroup);
            Value = GetConvertedPercent();
            // Text is rewritten in the "level (percent%)" form.
            Text = Value + " (" + _percents + Symbol + ")";
        }

        private void OnFullTextConfirm(Match match)
        {
            var numberGroup = match.Groups["number"].Value;
            var percentGroup = match.Groups["percent"].Value;

            // A changed level wins over a changed percentage. With Value 128, "200 (50%)" sets
            // 200, while "128 (60%)" sets 60 × 255 / 100 = 153.
            if (numberGroup != "" && numberGroup != Value.ToString())
            {
                var val = Parse(numberGroup);
                Value = val;
            }
            else if (percentGroup != "" && percentGroup != _percents.ToString())
            {
                _percents = int.Parse(percentGroup);
                Value = GetConvertedPercent();
                Text = Value + " (" + _percents + Symbol + ")";
            }
        }
    }
}
