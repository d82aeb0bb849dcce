/*
 * An editable decimal output (see EditableOutputViewModel).
 */
namespace lanleLor.GUI.ViewModels
{
    /// <summary>
    /// Pairs double values with the decimal spin box model. The generic base sets up the range,
    /// unit, default value and Write/Reset wiring.
    /// </summary>
    public class EditableDoubleOutputViewModel : EditableOutputViewModel<double, DoubleCustomUpDownViewModel>
    {
        public EditableDoubleOutputViewModel(EditableOutputParams<double> parameters) : base(parameters)
        {
        }
    }
}
