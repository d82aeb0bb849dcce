/*
 * Common base for the clear buttons: it keeps the parent addresses-and-groups view model and
 * services, binds ClearCommand to the subclass's abstract Clear, and updates IsEnabled through the
 * virtual Enable whenever the parent's configuration mode changes. ExecuteInBackground wraps a
 * subclass action in a task that brackets it with busy-indicator events.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Interfaces;
using lanleLor.Talmevio.Communication;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using System.Threading.Tasks;

namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    public abstract class ClearButtonViewModelBase : ViewModelBase
    {
        protected DaliAddressesAndGroupsViewModel Parent;
        protected IEventAggregator EventAggregator;
        protected ISimulationMode SimulationMode;
        protected IDispatcherService DispatcherService;
        protected DaliCommandsManager CommandsManager;
        protected IMessageBoxService MessageBoxService;
        protected IPropertiesToBeRefreshedProvider PropertiesToBeRefreshedProvider { get; }

        private ClearButtonContentViewModel _clearButtonContentViewModel;

        private string _toolTip;

        protected abstract void Clear();

	    public string ToolTip
	    {
		    get { return _toolTip; }
		    set
		    {
                if (_toolTip == value)
                {
                    return;
                }
                _toolTip = value;
                OnPropertyChanged(() => ToolTip);
		    }
	    }

        public ClearButtonContentViewModel ClearButtonContentViewModel
        {
            get { return _clearButtonContentViewModel; }
            set
            {
                if (_clearButtonContentViewModel == value)
                {
                    return;
                }
                _clearButtonContentViewModel = value;
                OnPropertyChanged(() => ClearButtonContentViewModel);
            }
        }

        protected ClearButtonViewModelBase(DaliAddressesAndGroupsViewModel parent, IMessageBoxService messageBox, IEventAggregator eventAggregator, ISimulationMode simulationMode, DaliCommandsManager commandsManager, IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider)
        {
            Parent = parent;
            EventAggregator = eventAggregator;
            SimulationMode = simulationMode;
            CommandsManager = commandsManager;
            MessageBoxService = messageBox;
            PropertiesToBeRefreshedProvider = propertiesToBeRefreshedProvider;
            // Content is built once from the parent and shares the parent's collections.
            ClearButtonContentViewModel = new ClearButtonContentViewModel(parent);
            // Enable is virtual, so a subclass override decides the enabled state whenever
            // configuration mode changes.
            parent.PropertyChanged += (sender, args) => {
                if (args.PropertyName == GetPropertyName(() => Parent.IsConfigurationMode))
                {
                    Enable();
                }
            };
            ClearCommand = new DelegateBasedCommand(Clear);
        }

        public System.Windows.Input.ICommand ClearCommand { get; }

        /// <summary>
        /// Enabled exactly while the parent is in configuration mode.
        /// </summary>
        public virtual void Enable()
        {
            IsEnabled = Parent.IsConfigurationMode;
        }

        /// <summary>
        /// Busy is published as true inside the task; on an exception it is published as false and
        /// rethrown so the task faults. The continuation runs on any completion, shows the error of
        /// a failed action, calls continuationAction if given, then publishes false, so a failing
        /// action produces two false events.
        /// </summary>
        protected void ExecuteInBackground(Action action, Action continuationAction = null)
        {
            var task = new System.Threading.Tasks.Task(() =>
            {
                EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
                try
                {
                    action?.Invoke();
                }
                catch (Exception)
                {
                    EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
                    throw;
                }
            });
            task.ContinueWith((t) =>
            {
                if (t.IsFaulted)
                {
                    MessageBoxService.ShowError(t.Exception.GetBaseException().Message, string.Empty, true);
                }
                continuationAction?.Invoke();
                EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
            });
            task.Start();
        }
    }
}
