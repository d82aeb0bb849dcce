/*
 * Drives the conflict-resolution and monitoring buttons for one DALI channel on a new-generation
 * gateway. Each action first asks for confirmation in a Yes/No box that defaults to No. It then
 * builds one operation with PropertiesGenerator and passes it to ExecuteCommandAndWaitForRefresh,
 * which runs that operation and then a set of refresh operations, in order, on a background task.
 * When the task ends, a failure is shown, or else each address's slave mode is recomputed from its
 * group membership; the busy indicator is cleared either way. SetChannelStatus is the inbound path: it copies a channel status into
 * the bindable flags and builds an error text.
 */
namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    using Base;
    using Base.Interfaces;
    using Base.Interfaces.Communication;
    using Communication;
    using Communication.Filter;
    using Extension.DALI.Communication;
    using Extension.DALI.Interfaces;
    using Extension.DALI.Localization;
    using Extension.DALI.Model;
    using Microsoft.Practices.Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Base.Events;
    using AddressesAndGroups;
    using lanleLor.Communication.Operations;

    public class NewDaliGenerationButtonsViewModel : DaliButtonsViewModelBase
    {
        private bool _moreThan64DevicesDetected;
        /// <summary>
        /// Stored here as well as passed to the base, because the commands below need it to build
        /// operations and to check IsDaliNewGeneration.
        /// </summary>
        private readonly LightDeviceDescription _lightDeviceDescription;
        private readonly ICommunicationController _communicationController;
        private readonly IPropertiesToBeRefreshedProvider _propertiesToBeRefreshedProvider;

        /// <summary>
        /// Set only from SetChannelStatus; the setter raises PropertyChanged so bound views update.
        /// </summary>
        public bool MoreThan64DevicesDetected
        {
            get { return _moreThan64DevicesDetected; }
            private set
            {
                _moreThan64DevicesDetected = value;
                OnPropertyChanged(() => MoreThan64DevicesDetected);
            }
        }

        public NewDaliGenerationButtonsViewModel(DaliAddressesAndGroupsViewModel parent,
            IEventAggregator eventAggregator,
            LightDeviceDescription lightDeviceDescription,
            IMessageBoxService messageBoxService,
            ISimulationMode simulationMode,
            DaliCommandsManager daliCommandsManager,
            ReadTimeoutManagerViewModel readTimeoutManagerViewModel,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider,
            ICommunicationController communicationController,
            INewDaliGenerationCommunicationFilter newDaliGenerationCommunicationFilter,
            IDispatcherService dispatcherService) : base(parent, eventAggregator, lightDeviceDescription, messageBoxService,
            simulationMode, daliCommandsManager, readTimeoutManagerViewModel, propertiesToBeRefreshedProvider, communicationController, newDaliGenerationCommunicationFilter, dispatcherService)
        {
            // The commands bind to the overridden methods, so a button click goes through the same
            // confirmation prompt as a direct call to the method.
            UseGatewayValuesCommand = new DelegateBasedCommand(UseGatewayValues);
            UseDaliDeviceValuesCommand = new DelegateBasedCommand(UseBallastValues);
            DetectBallastsCommand = new DelegateBasedCommand(SetDaliDeviceMonitoring);
            ClearDaliMonitoringCommand = new DelegateBasedCommand(ClearDaliDeviceMonitoring);
            // The lambda reads NewAddressing when the command runs, not when it is built, so it
            // starts whatever instance the property holds at click time.
            StartNewAddressing = new DelegateBasedCommand(() => NewAddressing.Start());
            _lightDeviceDescription = lightDeviceDescription;
            _communicationController = communicationController;
            _propertiesToBeRefreshedProvider = propertiesToBeRefreshedProvider;
        }

        public ICommand UseGatewayValuesCommand { get; }

        public ICommand UseDaliDeviceValuesCommand { get; }

        public ICommand DetectBallastsCommand { get; }

        public ICommand ClearDaliMonitoringCommand { get; }

        public ICommand StartNewAddressing { get; }

        /// <summary>
        /// Runs the given operation and then the refresh operations one after the other on a
        /// background task, waiting for each batch to finish before the next starts, so the refresh
        /// reads the values the operation has just written. It returns to the caller at once; the
        /// end of the work is handled only in the continuation.
        /// </summary>
        private void ExecuteCommandAndWaitForRefresh(IOperationRequest operationRequest, IEnumerable<IOperation> refreshOperations)
        {
            
            var task = new Task(() => 
            {
                // The busy indicator is raised inside the task and lowered only in the
                // continuation, which runs whether or not the task body throws.
                _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
                // Before sending, ballasts marked as slave failure are set to unmonitored with no
                // lamp status, so old failure tiles do not carry over into the result.
                _parent.DetectBallasts();
                _communicationController.ScheduleAndWAitUntilAllExecuted(new IOperationRequest[] { operationRequest }, Priority.Normal);
                // Each refresh operation is wrapped in its own request, and all of them are
                // scheduled as one batch after the main request has completed.
                _communicationController.ScheduleAndWAitUntilAllExecuted(refreshOperations.Select(op => new OperationRequest(op)), Priority.Normal);
            });
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    _messageBox.Show(t.Exception.GetBaseException().Message, string.Empty,
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                }
                // For new-generation devices the slave mode is derived, not read from the device:
                // an address in any group becomes Master and an address in no group becomes Slave.
                else if (_lightDeviceDescription.IsDaliNewGeneration)
                {
                    foreach (DaliAddressViewModel address in _parent.Addresses)
                    {
                        address.SlaveModeState = address.BelongsToAnyGroup ? AddressesAndGroups.SlaveMode.SlaveAddressing : AddressesAndGroups.SlaveMode.GroupAddressing;
                    }
                }
                _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
            });
            task.Start();
        }
        
        /// <summary>
        /// True sets monitoring and false clears it. Both share the same prompt and title.
        /// Afterwards the channel is refreshed with the operations used after new addressing, not
        /// with the full refresh set.
        /// </summary>
        private void SetOrClearDaliDeviceMonitoring(bool setOrClear)
        {
            // Anything other than Yes, including closing the box, cancels the change.
            if (_messageBox.Show(LocalizableStrings.Messages["TheSetOfMonitoredBallastsWillBeChanged"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"], (string)LocalizableStrings.Messages["SetDaliDeviceMonitoring"],
            MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            var commandsGenerator = new PropertiesGenerator(_lightDeviceDescription);
            ExecuteCommandAndWaitForRefresh(new OperationRequest(commandsGenerator.CreateSearchSlavesProperty(_parent.Channel, setOrClear)), _propertiesToBeRefreshedProvider.GetOperationsToBeExecutedAfterNewDaliAddressing(_parent.Channel));
           
        }
        /// <summary>
        /// Resolves conflicts by keeping the ballasts' values, then refreshes with the full refresh
        /// set for the channel.
        /// </summary>
        public override void UseBallastValues()
        {
            if (_messageBox.Show(LocalizableStrings.Messages["TheBallastValuesWillBeUsedToSolveConflicts"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"], (string)LocalizableStrings.Messages["UseBallastValues"],
            MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            var commandsGenerator = new PropertiesGenerator(_lightDeviceDescription);
            ExecuteCommandAndWaitForRefresh(new OperationRequest(commandsGenerator.CreateSolveConflicts(_parent.Channel, SolutionMode.BallastValues)), _propertiesToBeRefreshedProvider.GetAllToBeRefreshed(_parent.Channel));
        }

        /// <summary>
        /// Same flow as UseBallastValues, except that the gateway's values win; only the prompt
        /// texts and the SolutionMode differ.
        /// </summary>
        public override void UseGatewayValues()
        {
            if (_messageBox.Show(LocalizableStrings.Messages["TheGatewayValuesWillBeUsedToSolveConflicts"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"], (string)LocalizableStrings.Messages["UseGatewayValues"],
            MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            var commandsGenerator = new PropertiesGenerator(_lightDeviceDescription);
            ExecuteCommandAndWaitForRefresh(new OperationRequest(commandsGenerator.CreateSolveConflicts(_parent.Channel, SolutionMode.GatewayValues)), _propertiesToBeRefreshedProvider.GetAllToBeRefreshed(_parent.Channel));
        }

        public override void SetDaliDeviceMonitoring()
        {
            SetOrClearDaliDeviceMonitoring(true);
        }

        /// <summary>
        /// Private, so it is reached only through ClearDaliMonitoringCommand.
        /// </summary>
        private void ClearDaliDeviceMonitoring()
        {
            SetOrClearDaliDeviceMonitoring(false);
        }

        /// <summary>
        /// Copies the status into bound properties; automatic addressing and new
        /// addressing/resetting are always enabled as opposites of each other.
        /// </summary>
        public override void SetChannelStatus(ChannelStatus channelStatus)
        {
            IsAutomaticAddressingEnabled = channelStatus.AutoAddressingEnabled;
            IsNewAddressingOrResettingEnabled = !channelStatus.AutoAddressingEnabled;
            MoreThan64DevicesDetected = channelStatus.MoreThan64EvgsDetected;
            AtLeastOneDeviceIsBurningIn = channelStatus.BurnInStatus;
            // The two arrays are parallel: index 0 is aux voltage and index 1 is DALI voltage, and
            // each flag decides whether its message appears.
            string[] errorsMessages = new string[] { LocalizableStrings.Messages["AuxVoltageFail"].ToString(), LocalizableStrings.Messages["DaliVoltageFail"].ToString() };
            bool[] errors = new bool[] { channelStatus.AuxVoltageFail, channelStatus.DaliVoltageFail };
            if (!channelStatus.AuxVoltageFail && !channelStatus.DaliVoltageFail)
            {
                // When neither failure flag is set, the localized "No" text is shown rather than
                // an empty string.
                CurrentDaliError = LocalizableStrings.Messages["No"].ToString();
            }
            else
            {
                // Keeps the message of each set flag in array order and joins them with a comma
                // and no space; with both failures set, the result is the aux message, a comma,
                // then the DALI message.
                CurrentDaliError = string.Join(",", errors.Select((b, i) => new { Error = b, Iterator = i }).Where(tmpInstance => tmpInstance.Error).Select(tmpInstance => errorsMessages[tmpInstance.Iterator]));
            }
        }
    }
}
