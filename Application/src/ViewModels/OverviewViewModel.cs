/*
 * Backs the overview page. Its text is built once in the constructor from the presenter info for
 * the current branding and culture provider, and Text raises no change notification, so later
 * changes show only when the view reads it again. BackCommand asks the presenter to go back. The
 * IViewModelState hooks do nothing, and BackAction always returns true.
 */
using System.Windows.Threading;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using System.Windows.Input;
using lanleLor.Application.ViewModels.PresenterInfo;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace lanleLor.Application.ViewModels
{
    public class OverviewViewModel : ViewModelBase, IViewModelState
    {
        private readonly IUIPresenter _uiPresenter;

        public OverviewViewModel(IUIPresenter uiPresenter, IPresenterInfo presenterInfo, IBranding branding, ICultureInformationProvider cultureInformationProvider)
        {
            _uiPresenter = uiPresenter;
            Text = presenterInfo.GetTextOverview(branding, cultureInformationProvider);
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            BackCommand = new DelegateBasedCommand(() => _uiPresenter.Back(null));
        }

        public ICommand BackCommand { get; private set; }

        public string Text { get; set; }

        public void InputAction(PanelStates panelStates)
        {

        }

        public void OutputAction()
        {

        }

        public bool BackAction(object args)
        {
            return true;
        }
    }
}
