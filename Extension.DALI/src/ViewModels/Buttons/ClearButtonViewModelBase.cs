/*
 * Base for the clear buttons. It keeps the parent view model and services, binds ClearCommand to
 * the subclass's Clear, and recomputes IsEnabled whenever the parent's IsConfigurationMode
 * changes. Subclasses confirm through MessageBoxService and hand the slow device writes to
 * ExecuteInBackground, which wraps them in busy-indicator events.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.DALI.ViewModels.Buttons
{
    public abstract class ClearButtonViewModelBase : ViewModelBase
    {
        protected AddressesAndGroupsViewModel Parent;
        protected IEventAggregator EventAggregator;
        protected ISimulationMode SimulationMode;
        protected IDispatcherService DispatcherService;
        private ClearButtonContentViewModel _clearButtonContentViewModel;
        private string _toolTip;
        protected IMessageBoxService MessageBoxService;

        public string ToolTip
        {
            get => _toolTip;
            set
            {
                if (_toolTip == value) return;
                _toolTip = value;
                OnPropertyChanged(nameof(ToolTip));
            }
        }
        public ClearButtonContentViewModel ClearButtonContentViewModel
        {
            get => _clearButtonContentViewModel;
            set
            {
                if (_clearButtonContentViewModel == value) return;
                _clearButtonContentViewModel = value;
                OnPropertyChanged(nameof(ClearButtonContentViewModel));
            }
        }

        public ICommand ClearCommand { get; }


        protected ClearButtonViewModelBase(AddressesAndGroupsViewModel parent, IMessageBoxService messageBox,IEventAggregator eventAggregator, ISimulationMode simulationMode)
        {
            Parent = parent;
            EventAggregator = eventAggregator;
            SimulationMode = simulationMode;
            MessageBoxService = messageBox;
            ClearButtonContentViewModel = new ClearButtonContentViewModel(parent);
            // Enable is virtual, so this handler applies the subclass's rule. The constructor
            // itself does not call Enable.
            parent.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(AddressesAndGroupsViewModel.IsConfigurationMode)) Enable();
               
            };
        
            
            ClearCommand = new DelegateBasedCommand(Clear);
        }

        protected abstract void Clear();

        public virtual void Enable() => IsEnabled = Parent.IsConfigurationMode;
        /// <summary>
        /// Returns as soon as the task is started. The action runs on a separate task, with the
        /// busy indicator published true before it.
        /// </summary>
        protected void ExecuteInBackground(Action action,Action continuationAction = null)
        {
            var task = new Task(() =>
            {
                EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
                try
                {
                    action?.Invoke();
                }
                catch (Exception)
                {
                    // If the action throws, the indicator is cleared here and the exception is
                    // rethrown, which faults the task. The continuation still runs, so in that
                    // case false is published twice.
                    EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
                    throw;
                }
            });
            // ContinueWith without options runs after the task ends in any state. So
            // continuationAction and the final false publish follow both success and failure, and
            // nothing here returns to the UI thread.
            task.ContinueWith(t =>
            {
               continuationAction?.Invoke();
               EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
            });
            task.Start();
        }
    }
}
