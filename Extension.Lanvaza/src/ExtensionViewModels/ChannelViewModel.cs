/*
 * Builds the per-channel tab that groups all channel sub-views and, when the tab is entered,
 * schedules the reads that feed them. The constructor creates every child view model with the same
 * controller and operation creator; OnEnter then schedules three reads whose callbacks push the
 * channel status, the times and the automatic status into those children. The channel-status
 * callback also swaps the status-of-output view when the operating mode changes and finally sets
 * OperatingMode, whose setter hides or shows the tabs.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Interfaces;
using lanleLor.Lanvaza.Model;

namespace lanleLor.Lanvaza.ExtensionViewModels;

internal class ChannelViewModel : TabItemViewModelBase
{
    private readonly IHelpDisplayer _helpDisplayer;
    private StatusOfOutputBase _statusOfOutputBase;

    private readonly ICommunicationController _communicationController;
    private OperatingMode _operatingMode;
    private readonly IOperationCreator _operationCreator;
    private readonly SupportedFeatures _supportedFeatures;

    public byte Channel { get; }

    /// <summary>
    /// Hidden for Unused and FlapMode, visible for every other mode; the setter relies on the child
    /// view models that the constructor has already created.
    /// </summary>
    public OperatingMode OperatingMode 
    {
        get => _operatingMode;
        set
        {
            _operatingMode = value;
            OnPropertyChanged(nameof(OperatingMode));

            // Wenn nicht benutzt oder Klappenmodus, dann alles ausblenden.
            if (value == OperatingMode.Unused || value == OperatingMode.FlapMode)
            {
                PositionsViewModel.Visibility = System.Windows.Visibility.Hidden;
                ControlViewModel.Visibility = System.Windows.Visibility.Hidden;
                AutomaticControlViewModel.Visibility = System.Windows.Visibility.Hidden;
                HeatingCoolingViewModel.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            // Tabs wieder einblenden
            PositionsViewModel.Visibility = System.Windows.Visibility.Visible;
            ControlViewModel.Visibility = System.Windows.Visibility.Visible;
            AutomaticControlViewModel.Visibility = System.Windows.Visibility.Visible;
            HeatingCoolingViewModel.Visibility = System.Windows.Visibility.Visible;

        }
    }

    /// <summary>
    /// Swapped between two concrete types by CreateStatusOfOutput, so bindings are notified on each
    /// replacement.
    /// </summary>
    public StatusOfOutputBase StatusOufOutput
    {
        get => _statusOfOutputBase;
        private set
        {
            _statusOfOutputBase = value;
            OnPropertyChanged(nameof(StatusOufOutput));
        }
    }

    public WeatherSafetyAlarmsViewModel WeatherSafetyAlarms { get; }

    public PositionsViewModel PositionsViewModel { get; }

    public AllChannelsWeatherAlarmsViewModel AllChannelsWeatherAlarmsViewModel { get; }

    public ControlViewModel ControlViewModel { get; }

    public AutomaticControlViewModel AutomaticControlViewModel { get; }
    public HeatingCoolingViewModel HeatingCoolingViewModel { get; }

    internal ChannelViewModel(byte channel, ICommunicationController communicationController, ScenesConfiguration scenesConfiguration, IOperationCreator operationCreator, SupportedFeatures supportedFeatures,IHelpDisplayer helpDisplayer)
    {
        _helpDisplayer = helpDisplayer;
        _operationCreator = operationCreator;
        _supportedFeatures = supportedFeatures;
        Channel = channel;
        // Tabs are numbered from one while the channel stays zero-based: channel 0 is shown as
        // "1".
        Caption = (channel+1).ToString();
        _communicationController = communicationController;

        ControlViewModel = new ControlViewModel(channel, communicationController, operationCreator,supportedFeatures);
        // Starts as the plain output view; OnEnter replaces it when a status read reports a mode
        // other than the one its ChannelStatus holds.
        StatusOufOutput = new StatusOfOutputViewModel(channel, supportedFeatures);
        WeatherSafetyAlarms = new WeatherSafetyAlarmsViewModel(channel, communicationController, operationCreator);
        PositionsViewModel = new PositionsViewModel(channel, communicationController, operationCreator, scenesConfiguration);
        AllChannelsWeatherAlarmsViewModel = new AllChannelsWeatherAlarmsViewModel(communicationController, operationCreator);

        AutomaticControlViewModel =
            new AutomaticControlViewModel(channel, communicationController, operationCreator);

        HeatingCoolingViewModel =
            new HeatingCoolingViewModel(channel, communicationController, operationCreator);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Lanvaza.Help.LANVAZAHelp_{0}.html"));

        // The clear comes first so that the three reads scheduled below follow it.
        _communicationController.Clear(false);

        _communicationController.Schedule(
            _operationCreator.CreateReadDeviceStatusOperation(Channel, cs =>
            {
                // Comparing modes avoids recreating the view, and rebinding it, on every status
                // result; only a mode change swaps it.
                if (StatusOufOutput.ChannelStatus.OperatingMode != cs.OperatingMode)
                {
                    StatusOufOutput = CreateStatusOfOutput(cs.OperatingMode);
                }
                // Update runs after any swap so that a newly created instance also receives this
                // status.
                StatusOufOutput.Update(cs);
                WeatherSafetyAlarms.ChannelStatus = cs;

                ControlViewModel.ChannelStatus = cs;
                PositionsViewModel.ChannelStatus = cs;

                AutomaticControlViewModel.ChannelStatus = cs;
                HeatingCoolingViewModel.ChannelStatus = cs;

                // Set last, after every child has the new status, because its setter only toggles
                // their visibility.
                OperatingMode = cs.OperatingMode;
            }), Priority.ValueReadByUser, ExecutionMode.MultipleExecutionLast);

        // The times result is needed only by the control view.
        _communicationController.Schedule(
            _operationCreator.CreateReadTimesOperation(Channel, tr => ControlViewModel.TimesResult = tr),
            Priority.ValueReadByUser, ExecutionMode.MultipleExecutionLast);

        // One automatic-status read feeds both the automatic view and the heating/cooling view.
        _communicationController.Schedule(_operationCreator.CreateReadDeviceAutomaticStatusOperation(Channel, @as =>
        {
            AutomaticControlViewModel.AutomaticStatus = @as;
            HeatingCoolingViewModel.AutomaticStatus = @as;
        }), Priority.ValueReadByUser, ExecutionMode.MultipleExecutionLast);
    }

    /// <summary>
    /// Creates the status of output by given operating mode.
    /// </summary>
    /// <param name="operatingMode">The operating mode.</param>
    private StatusOfOutputBase CreateStatusOfOutput(OperatingMode operatingMode)
    {
        // Only FlapMode gets the ventilation-flap view, which also takes the controller and
        // operation creator; every other mode, including Unused, gets the plain view.
        if (operatingMode == OperatingMode.FlapMode)
        {
            return new VentilationFlapsStatusOfOutput(Channel, _communicationController, _operationCreator, _supportedFeatures);
        }

        return new StatusOfOutputViewModel(Channel, _supportedFeatures);
    }
}
