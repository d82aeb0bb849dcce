/*
 * View model contract that exposes an editable control value and a status for an overwritten
 * object value.
 */
using lanleLor.Base;
using lanleLor.GUI.ViewModels;

namespace lanleLor.Fca.ViewModels
{
    internal interface IViewModelWithControlValue
    {
        EditableIntOutputViewModel Value { get; }
        Status ObjectValueOverwritten { get; }
    }
}
