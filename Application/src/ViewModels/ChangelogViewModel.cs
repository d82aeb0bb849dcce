/*
 * Provides the release-notes screen. The constructor first makes sure a Resources folder exists
 * next to the running program. It then takes the text from the presenter info, using the current
 * branding and culture. Its back command sends navigation back through the UI presenter.
 */
using System.IO;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Utils.Files;

namespace lanleLor.Application.ViewModels
{
    public class ChangelogViewModel : ViewModelBase, IViewModelState
    {
        private readonly IUIPresenter _uiPresenter;

        public ChangelogViewModel(IUIPresenter uiPresenter, lanleLor.Application.ViewModels.PresenterInfo.IPresenterInfo presenterInfo, ICultureInformationProvider cultureInformationProvider, IBranding branding)
        {
            _uiPresenter = uiPresenter;

            // Runs before the text is fetched, so the folder is there when the presenter info
            // looks up the release notes.
            ExtractReleaseNotes(branding);
            Text = presenterInfo.GetTextReleaseNotes(branding, cultureInformationProvider);
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            // Passes null because there is no argument to hand back when leaving this screen.
            BackCommand = new DelegateBasedCommand(() => _uiPresenter.Back(null));
        }

        public ICommand BackCommand
        {
            get; private set;
        }

        public string Text { get; set; }

        /// <summary>
        /// Only creates the Resources directory when it is missing; an existing one is left as it
        /// is.
        /// </summary>
        private static void ExtractReleaseNotes(IBranding branding)
        {
            var resources = Path.Combine(FileUtils.GetCurrentDirectory(), "Resources");
            LocalFileManager.CreateDirectoryIfNotExist(resources);
        }

        public void InputAction(PanelStates panelStates)
        {
        }

        public void OutputAction()
        {
        }

        /// <summary>
        /// Always returns true, because the screen holds no state that going back would lose.
        /// </summary>
        public bool BackAction(object args)
        {
            return true;
        }
    }
}
