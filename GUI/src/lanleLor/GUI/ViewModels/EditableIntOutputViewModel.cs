/*
 * An editable whole-number output (see EditableOutputViewModel).
 */
namespace lanleLor.GUI.ViewModels
{
    /// <summary>
    /// Pairs int values with IntCustomUpDownViewModel. The range, unit, default value and
    /// Write/Reset actions all come from the parameters.
    /// </summary>
    public class EditableIntOutputViewModel : EditableOutputViewModel<int, IntCustomUpDownViewModel>
    {
        public EditableIntOutputViewModel(EditableOutputParams<int> parameters) : base(parameters)
        {
        }
    }
}
