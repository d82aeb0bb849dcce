/*
 * Channel tab for floating-point interrogation that is always enabled and never shows the sensor
 * error area. On entering it clears the device's communication, schedules input data refresh for
 * this channel alone, and then shows help from this class's assembly.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Interfaces;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class FloatingPointInterrogation : ChannelWithBorderViewModel
    {
        private readonly IHelpDisplayer _helpDisplayer;

        public FloatingPointInterrogation(ChannelConfiguration channelConfiguration, IAnalogDevice device,
            IHelpDisplayer helpDisplayer) : base(channelConfiguration, device)
        {
            _helpDisplayer = helpDisplayer;
            ValueName = LocalizableStrings.Localized("FloatingPointInterrogation");
            IsEnabled = true;
            SensorErrorVisibility = System.Windows.Visibility.Collapsed;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            Device.ClearCommunication();
            // Scheduled after the clear, so this channel's refresh request is the one left in
            // place.
            Device.ScheduleAnalogInputDataRefresh(ChannelNumber);

            // Passing this type's assembly as the help source, unlike the other views, points the
            // lookup at this plugin's own assembly.
            var helpAssembly = typeof(FloatingPointInterrogation).Assembly;
            _helpDisplayer.DisplayHelp(
                _helpDisplayer.HelpUtils.GetHelpSource("lanleLor.AnalogDevice.Help.HelpFloatingPointInterrogation_{0}.html",helpAssembly));
        }
    }
}
