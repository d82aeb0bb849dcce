/*
 * Spins integers by one and shows them with a trailing Symbol, "%" by default, as in "25 %".
 * Parsing accepts the text with or without the symbol. On focus the symbol is stripped from the
 * box, so the user edits the bare number.
 */
using System.Windows;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    ///     Interaction logic for PercentsUpDown.xaml
    /// </summary>
    public partial class PercentsUpDown : UpDownBase<int>
    {
        public static readonly DependencyProperty SymbolProperty =
        DependencyProperty.Register("Symbol",
                                    typeof(string),
                                    typeof(PercentsUpDown),
                                    new UIPropertyMetadata("%"));


        public PercentsUpDown()
        {
            InitializeComponent();
        }

        public string Symbol
        {
            get { return (string)GetValue(SymbolProperty); }
            set { SetValue(SymbolProperty, value); }
        }

        public override bool TryParse(string input, out int output)
        {
            var text = input.Trim();
            // "25 %" loses its "%" to leave "25 ", which int.TryParse still reads as 25 because
            // trailing white space is allowed by default.
            if (!string.IsNullOrEmpty(text) && text.EndsWith(Symbol))
            {
                text = text.Remove(text.Length - Symbol.Length);
            }

            return int.TryParse(text, out output);
        }

        public override int IncrementValue(int input)
        {
            return input + 1;
        }

        public override int DecrementValue(int input)
        {
            return input - 1;
        }


        protected override string ToString(int value)
        {
            // A space sits between the number and the symbol: 25 gives "25 %".
            return value + " " + Symbol;
        }

        protected override void OnGotFocusEvent()
        {
            var text = TextBox.Text.Trim();
            if (string.IsNullOrEmpty(text) || !text.EndsWith(Symbol))
            {
                return;
            }
            // The space before the symbol stays in the box: "25 %" becomes "25 ".
            text = text.Remove(text.Length - Symbol.Length);
            TextBox.Text = text;
        }
    }
}
