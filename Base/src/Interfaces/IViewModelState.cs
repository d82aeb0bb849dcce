/*
 * A panel the presenter shows: told when it is entered and left, and asked whether Back may leave it.
 */
namespace lanleLor.Base.Interfaces
{
    public interface IViewModelState
    {
        void InputAction(PanelStates panelStates);

        void OutputAction();

        bool BackAction(object args);
    }
}
