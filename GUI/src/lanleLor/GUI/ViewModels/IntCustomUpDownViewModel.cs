/*
 * Whole-number spin box with unit and Write/Reset buttons (see CustomUpDownViewModel); steps by 1.
 */
namespace lanleLor.GUI.ViewModels
{
    public class IntCustomUpDownViewModel : CustomUpDownViewModel<int>
    {
        public IntCustomUpDownViewModel() : base(1)
        {
            // Starts with the full int range, so Clamp changes nothing until an owner sets
            // narrower bounds, as EditableOutputViewModel does when its params carry a Range.
            Minimum = int.MinValue;
            Maximum = int.MaxValue;
        }

        protected override bool TryParse(string text, out int value)
        {
            return int.TryParse(text, out value);
        }

        protected override int Add(int value, int step)
        {
            // Compares with Maximum - step before adding, so value + step cannot overflow. With
            // Maximum = int.MaxValue and value = int.MaxValue, it returns Maximum.
            return value > Maximum - step ? Maximum : value + step;
        }

        protected override int Subtract(int value, int step)
        {
            // Mirrors Add: it checks against Minimum + step first, so int.MinValue - 1 is never
            // computed.
            return value < Minimum + step ? Minimum : value - step;
        }
    }
}
