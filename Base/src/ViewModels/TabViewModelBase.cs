/*
 * Base for top-level tabs. Holds the enabled flag, a status object, the view model currently shown
 * in the tab and its header. SetupTabActivity ties the enabled flag to two connection-state
 * events, disabling the tab while either reports a connection. The enter and leave hooks record
 * whether the tab is current, and SafeHelpDisplay shows a help resource, logging instead of
 * throwing on failure.
 */
using System;
using System.Reflection;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.ViewModels
{
    public abstract class TabViewModelBase : ViewModelBase
    {
     
        protected bool _isTabEnabled;
        protected object _status;
        private ViewModelBase _currentViewModel;
        protected ViewModelBase _connectionSetupViewModel;
        protected ViewModelBase _connectionViewModel;
        protected IHelpDisplayer HelpDisplayer;
        public virtual bool IsTabEnabled
        {
            get { return _isTabEnabled; }
            set
            {
                _isTabEnabled = value;
                OnPropertyChanged(nameof(IsTabEnabled));
            }
        }

        public bool IsTabEntered { get; private set; }

        protected void SetupTabActivity(IEventAggregator eventAggregator)
        {
            // Each event sets the flag from its own value, so the last event received decides. A
            // false from one event re-enables the tab even if the other event last reported true.
            eventAggregator.GetEvent<FalconConnectionStateChanged>().Subscribe(b =>
            {
                IsTabEnabled = !b;
            });

            eventAggregator.GetEvent<SimulationConnectionStateChangedEvent>().Subscribe(b =>
            {
                IsTabEnabled = !b;
            });
        }

        public virtual object Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public TabHeaderViewModelBase TabHeader { get; set; }

        public ViewModelBase CurrentViewModel
        {
            get { return _currentViewModel; }
            set
            {
                _currentViewModel = value;
                OnPropertyChanged(nameof(CurrentViewModel));
            }
        }

        public virtual void OnTabEnter()
        {
            IsTabEntered = true;
        }

        public virtual void OnTabLeave()
        {
            IsTabEntered = false;
        }

        /// <summary>
        /// Any exception from locating or showing the help is logged and swallowed, so the caller
        /// goes on normally.
        /// </summary>
        protected void SafeHelpDisplay(IHelpDisplayer helpDisplayer, string resourceName, Assembly assemblyWithResource)
        {
            try
            {
                helpDisplayer.DisplayHelp(helpDisplayer.HelpUtils.GetHelpSource(resourceName, assemblyWithResource));
            }
            catch (Exception e)
            {
                Logger.Logger.GetLogger().LogError(e, $"Failed to display help file ({resourceName})");
            }
        }

        /// <summary>
        /// Sets the flag through the virtual property, so a derived override runs before the
        /// derived constructor body.
        /// </summary>
        protected TabViewModelBase(bool enabledByDefault)
        {
            IsTabEnabled = enabledByDefault;
        }

        protected TabViewModelBase()
        {
            IsTabEnabled= true;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so these tabs start enabled. The two view
        /// models and the help displayer are stored for derived classes.
        /// </summary>
        protected TabViewModelBase(ViewModelBase connectionSetupViewModel, ViewModelBase connectionViewModel, IHelpDisplayer helpDisplayer) 
            : this()
        {
            HelpDisplayer = helpDisplayer;
            _connectionSetupViewModel = connectionSetupViewModel;
            _connectionViewModel = connectionViewModel;
        }
        
    }
}
