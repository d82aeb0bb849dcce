/*
 * Switches the main window between its panels and dialogs and keeps the history for Back.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Base.Interfaces
{
    public interface IUIPresenter
    {
        ViewModelBase ActivePanelViewModel { get; }

        ViewModelBase ActiveDialogViewModel { get; }

        bool IsDialogVisible { get; }

        PanelStates CurrentState { get; }

        PanelStates PreviousState { get; }

        void Initialize();

        void Show(PanelStates newState);

        void Show(PanelStates newState, bool withTransition);

        void Back(object args = null);

        void Home();

        void ClearHistory();
    }
}
