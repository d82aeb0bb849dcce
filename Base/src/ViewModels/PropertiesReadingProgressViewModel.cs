/*
 * Progress of reading a list of device properties by name. Start follows ExecutingPropertyEvent,
 * which the communication controller publishes as it runs each operation, and counts the listed
 * properties off as they run; when the last one has run it stops listening and raises Finished.
 * Execute hands the names to a commands manager and, unless told otherwise, shows the progress in
 * the busy indicator until the reading ends or is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.ViewModels
{
    public class PropertiesReadingProgressViewModel : ViewModelBase, ICancellableViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly List<string> _remaining;
        private SubscriptionToken _token;
        private int _value;
        private string _currentProperty;

        public PropertiesReadingProgressViewModel(IEnumerable<string> properties, IEventAggregator eventAggregator, bool isSimulation)
        {
            _eventAggregator = eventAggregator;
            _remaining = properties.ToList();
            Maximum = _remaining.Count;
        }

        public event EventHandler Finished;

        public int Maximum { get; }

        public int Value
        {
            get { return _value; }
            private set { _value = value; OnPropertyChanged(() => Value); }
        }

        public string CurrentProperty
        {
            get { return _currentProperty; }
            private set { _currentProperty = value; OnPropertyChanged(() => CurrentProperty); }
        }

        public bool IsFinished => _remaining.Count == 0;

        public void Start()
        {
            if (IsFinished)
            {
                Finish();
                return;
            }
            _token = _eventAggregator.GetEvent<ExecutingPropertyEvent>().Subscribe(OnExecutingProperty, ThreadOption.PublisherThread, true);
        }

        private void OnExecutingProperty(string propertyName)
        {
            lock (_remaining)
            {
                if (!_remaining.Remove(propertyName))
                    return;
                CurrentProperty = propertyName;
                Value = Maximum - _remaining.Count;
                if (_remaining.Count > 0)
                    return;
            }
            Finish();
        }

        private void Finish()
        {
            if (_token != null)
                _eventAggregator.GetEvent<ExecutingPropertyEvent>().Unsubscribe(_token);
            _token = null;
            Finished?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the properties through the commands manager. With showProgress the progress is shown in
        /// the busy indicator (not in simulation mode, where the answers come at once) and hidden when
        /// the reading ends.
        /// </summary>
        public static PropertiesReadingProgressViewModel Execute(List<string> properties, IEventAggregator eventAggregator,
            ICommandsManager commandsManager, bool isSimulation, bool showProgress = true)
        {
            var progress = new PropertiesReadingProgressViewModel(properties, eventAggregator, isSimulation);
            if (showProgress && !isSimulation)
            {
                progress.Finished += (sender, args) => eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
                eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(progress);
            }
            progress.Start();
            foreach (var property in properties)
                commandsManager.Execute(property);
            return progress;
        }

        /// <summary>
        /// Follows the listed properties while the actions run (the actions schedule them, e.g. a
        /// reset that writes them); the progress is shown as in the other form.
        /// </summary>
        public static PropertiesReadingProgressViewModel Execute(List<string> properties, List<Action> actions,
            IEventAggregator eventAggregator, bool isSimulation)
        {
            var progress = new PropertiesReadingProgressViewModel(properties, eventAggregator, isSimulation);
            if (!isSimulation)
            {
                progress.Finished += (sender, args) => eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
                eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(progress);
            }
            progress.Start();
            foreach (var action in actions)
                action();
            return progress;
        }

        #region ICancellableViewModel

        public void Cancel()
        {
            lock (_remaining)
                _remaining.Clear();
            Finish();
        }

        public bool CanCancel() => !IsFinished;

        public ICanCancelController CanCancelController { get; set; }

        public ViewModelBase AdditionalButtons => null;

        public string CancelButtonCaption => null;

        public Visibility CancelButtonVisibility => Visibility.Visible;

        #endregion
    }
}
