/*
 * Base for an updates tab. Holds the update command, the update button's enabled flag and flags
 * for two information panels, each notifying on change. Only derived classes can assign the
 * command and use the stored aggregator.
 */
using System.Windows.Input;
using lanleLor.Base.Events;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.ViewModels
{
    public class UpdatesTabViewModelBase : TabViewModelBase
    {
        private ICommand _updateCommand;

        protected readonly IEventAggregator EventAggregator;

        public ICommand UpdateCommand
        {
            get { return _updateCommand; }
            // Notifies on assignment, so the bound button picks up a command that a derived class
            // replaces.
            protected set
            {
                _updateCommand = value;
                OnPropertyChanged(nameof(UpdateCommand));
            }
        }

        private bool _updateButtonEnabled;

        public bool UpdateButtonEnabled
        {
            get { return _updateButtonEnabled; }
            set
            {
                _updateButtonEnabled = value;
                OnPropertyChanged(nameof(UpdateButtonEnabled));
            }
        }

        private bool _showConnectingInformationPanel;

        public bool ShowConnectingInformationPanel
        {
            get { return _showConnectingInformationPanel; }
            set
            {
                _showConnectingInformationPanel = value;
                OnPropertyChanged(nameof(ShowConnectingInformationPanel));
            }
        }

        private bool _showApplicationIsUpToDatePanel;

        public bool ShowApplicationIsUpToDatePanel
        {
            get { return _showApplicationIsUpToDatePanel; }
            set
            {
                _showApplicationIsUpToDatePanel = value;
                OnPropertyChanged(nameof(ShowApplicationIsUpToDatePanel));
            }
        }

        /// <summary>
        /// Uses the parameterless base constructor, so the tab starts enabled, while the update
        /// button and both panel flags start false.
        /// </summary>
        protected UpdatesTabViewModelBase(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
        }


    }
}
