/*
 * Fan control for a continuously variable fan: it offers one editable integer output that starts
 * at 0, is limited to 0–100 percent and is refreshed only manually.
 */
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.GUI.ViewModels;
using lanleLor.GUI.Views;

namespace Extension.Hvac.ViewModels
{
    public class ContinuousFanControl : FanControlViewModel
    {
        public EditableIntOutputViewModel Value { get; }

        public ContinuousFanControl()
        {
            Value = new EditableIntOutputViewModel(new EditableOutputParams<int>
            {
                DefaultValue = 0,
                RefreshType = Refreshtype.Manually,
                Range = new MinMax<int>(0, 100),
                Unit = "%"
            });
        }
    }
}
