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
            var val = input.Trim();
            if (!string.IsNullOrEmpty(val) && val.EndsWith(Symbol))
            {
                val = val.Remove(val.Length - Symbol.Length);
            }

            return int.TryParse(val, out output);
        }

        public override int IncrementValue(int input)
        {
            return input + 1;
        }

        public override int DecrementValue(int input)
        {
            return input - 1;
        }


        protected override string ToString(int t)
        {
            return t + " " + Symbol;
        }

        protected override void OnGotFocusEvent()
        {
            var val = TextBox.Text.Trim();
            if (string.IsNullOrEmpty(val) || !val.EndsWith(Symbol))
            {
                return;
            }
            val = val.Remove(val.Length - Symbol.Length);
            TextBox.Text = val;
        }
    }
}
