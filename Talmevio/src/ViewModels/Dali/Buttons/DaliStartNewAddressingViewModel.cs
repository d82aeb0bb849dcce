/*
 * Restarts lamp addressing on one channel after a Yes/No prompt, doing the work on a background
 * task while a busy indicator is published. New-generation devices get one start-addressing
 * operation at high priority, awaited, then low-priority refresh operations, and the busy state is
 * cleared in the same task. Older devices have the start command and the update commands queued
 * through the commands manager, and the busy state is cleared by an executor event handler once
 * the last queued command has run. Start and that handler share _operations and
 * _lastOperationToBeExecuted, and CleanSubscriptions undoes event subscriptions on Unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Operations;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Filter;

namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    public class DaliStartNewAddressingViewModel : ViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IMessageBoxService _messageBox;
        private readonly ICommunicationController _communicationController;
        private readonly IPropertiesToBeRefreshedProvider _propertiesToBeRefreshedProvider;
        private readonly INewDaliGenerationCommunicationFilter _newDaliGenerationCommunicationFilter;
        private readonly DaliCommandsManager _commandsManager;
        private readonly LightDeviceDescription _description;
        private readonly ReadTimeoutManagerViewModel _readTimeoutManagerViewModel;

        /// <summary>
        /// Set once in the constructor from the device's StartNewAddressingCapable flag; the setter
        /// raises a change notification only when the value actually differs.
        /// </summary>
        private bool _isSupported;

        private readonly byte _channel;

        /// <summary>
        /// Name of the last update command in the old-generation path; the executor handler ends
        /// the busy state when an element with this name runs, and when it is null the first
        /// executed element ends it.
        /// </summary>
        private string _lastOperationToBeExecuted;

        public bool IsSupported
        {
            get
            {
                return _isSupported;
            }
            set
            {
                if (_isSupported == value)
                {
                    return;
                }
                _isSupported = value;
                OnPropertyChanged(() => IsSupported);
            }
        }

        public DaliStartNewAddressingViewModel(byte channel, IEventAggregator eventAggregator, IMessageBoxService messageBox,
            DaliCommandsManager commandsManager, LightDeviceDescription description, 
            ReadTimeoutManagerViewModel readTimeoutManagerViewModel, ICommunicationController communicationController,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider,
            INewDaliGenerationCommunicationFilter newDaliGenerationCommunicationFilter)
        {
            _channel = channel;
            _eventAggregator = eventAggregator;
            _messageBox = messageBox;
            _commandsManager = commandsManager;
            _description = description;
            _readTimeoutManagerViewModel = readTimeoutManagerViewModel;
            _communicationController = communicationController;
            _propertiesToBeRefreshedProvider = propertiesToBeRefreshedProvider;
            _newDaliGenerationCommunicationFilter = newDaliGenerationCommunicationFilter;
            IsSupported = this._description.DaliParams.StartNewAddressingCapable;
        }

        public void Start()
        {
            // The dialog defaults to No, so anything but an explicit Yes leaves without sending
            // commands.
            var message = LocalizableStrings.Messages["ThisOperationCanTakeUpTo5Minutes"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
            var title = (string)LocalizableStrings.Messages["StartNewAddressing"];
            if (_messageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            // With update commands A and B this gives [StartNewAddressing, A, B]; the
            // old-generation branch replaces the list without the start entry.
            _operations = new List<string> {"StartNewAddressing"}.Concat(_commandsManager.RequestUpdateCommands(_description)).ToList();

            // The task is created unstarted so the continuation can be attached before it runs.
            var task = new System.Threading.Tasks.Task(() =>
            {
                if (_description.IsDaliNewGeneration)
                {
                    _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
                    var operation = new PropertiesGenerator(_description).CreateStartNewDaliAddressing(_channel, _description.IsDaliNewGeneration);
                    // The queue is cleared before the addressing request, and that request is
                    // awaited before any refresh operation is scheduled.
                    _communicationController.Clear();
                    _communicationController.ScheduleAndWAitUntilAllExecuted(new[] { new OperationRequest(operation) }, Priority.High);
                    var operations = new List<IOperationRequest>();
                    // The provider supplies the operations that must be read again after
                    // addressing; each is wrapped in a request and awaited as one low-priority
                    // batch.
                    operations.AddRange(_propertiesToBeRefreshedProvider.GetOperationsToBeExecutedAfterNewDaliAddressing(_channel).Select((op) => new OperationRequest(op)));
                    _communicationController.ScheduleAndWAitUntilAllExecuted(operations, Priority.Low);
                    _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
                }
                else
                {
                    // The handler is attached before any command is queued so the completion of
                    // the last one is always observed.
                    _operations = _commandsManager.RequestUpdateCommands(_description).ToList();
                    // With no update commands LastOrDefault yields null, and the handler then ends
                    // the busy state on the first executed element.
                    _lastOperationToBeExecuted = _operations.LastOrDefault();
                    _communicationController.PrioritizedExecutor.ElementExecuted += PrioritizedExecutorOnElementExecuted;
                    _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
                    // The start command is handed to the manager before the update commands, so it
                    // is queued first.
                    _commandsManager.Execute("StartNewAddressing");
                    _operations.ForEach(_commandsManager.Execute);
                }
            });
            // The continuation runs whether the task finished or faulted, and re-enables the
            // channel's page properties only for new-generation devices.
            task.ContinueWith((t) =>
            {
                if (_description.IsDaliNewGeneration)
                {
                    if (t.IsFaulted)
                    {
                        _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
                        _messageBox.ShowError(t.Exception.GetBaseException().Message, (string)LocalizableStrings.Messages["StartNewAddressing"]);
                    }
                    _newDaliGenerationCommunicationFilter.EnableDaliPageProperties(_channel);
                }
            });
            task.Start();
        }

        /// <summary>
        /// Ends the busy state once; for example with last command B, executing A returns early,
        /// and executing B detaches the handler, publishes false and resets the stored name.
        /// </summary>
        private void PrioritizedExecutorOnElementExecuted(object sender, PrioritizedExecutorEventArgs<IOperationRequest> prioritizedExecutorEventArgs)
        {
            if (prioritizedExecutorEventArgs.Element.Name != _lastOperationToBeExecuted
                && _lastOperationToBeExecuted != null)
            {
                return;
            }
            _communicationController.PrioritizedExecutor.ElementExecuted -= PrioritizedExecutorOnElementExecuted;
            _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
            _lastOperationToBeExecuted = null;
        }

        private List<string> _operations = new List<string>();

        /// <summary>
        /// Drops subscriptions and shows an error telling the user to check bus communication and
        /// power supply.
        /// </summary>
        private void OnTimeout(string propertyName)
        {
            CleanSubscriptions();
            var message = LocalizableStrings.Messages["TimeoutOnStartNewAddressing"] + Environment.NewLine + LocalizableStrings.Messages["PleaseCheckDALICommunicationAndPowersSupply"];
            var title = (string)LocalizableStrings.Messages["StartNewAddressing"];
            _messageBox.ShowError(message, title);
        }

        /// <summary>
        /// Success is reported only when the list is already empty on entry; with [A], the call for
        /// A just removes it and the next call shows the message.
        /// </summary>
        private void ReadProperty(string property)
        {
            if (!_operations.Any())
            {
                CleanSubscriptions();
                var message = (string)LocalizableStrings.Messages["StartNewAddressingCommandFinishedWithSuccess"];
                var title = (string)LocalizableStrings.Messages["StartNewAddressing"];
                _messageBox.ShowInformation(message, title);
            }
            _operations.Remove(property);
        }

        /// <summary>
        /// Besides unsubscribing, it publishes false for the ribbon-unblocking busy indicator and
        /// re-enables waiting for the write queue.
        /// </summary>
        private void CleanSubscriptions()
        {
            _eventAggregator.GetEvent<ExecutingPropertyEvent>().Unsubscribe(ReadProperty);
            _readTimeoutManagerViewModel.Unsubscribe(OnTimeout);
            _eventAggregator.GetEvent<BusyIndicatorWithRibbonNotBlockedEvent>().Publish(false);
            _eventAggregator.GetEvent<SwitchWaitForWriteQueueEvent>().Publish(SwitchWaitForWriteQueueStates.Enable);
        }

        public override void Unload()
        {
            CleanSubscriptions();
            _readTimeoutManagerViewModel.Unload();
        }
    }
}
