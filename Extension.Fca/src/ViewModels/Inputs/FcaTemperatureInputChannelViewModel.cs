using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Devices;

namespace lanleLor.Fca.ViewModels.Inputs
{

    public class FcaTemperatureInputChannelViewModel : InputTemperatureDependentResistanceViewModel
    {

        private readonly IFcaDevice _device;

        public FcaTemperatureInputChannelViewModel(IFcaDevice device, AnalogInputChannelConfiguration channelConfiguration, SignalType signalType, IHelpDisplayer helpDisplayer)
            : base(device, channelConfiguration, signalType, helpDisplayer)
        {
            ChannelConfiguration = channelConfiguration;
            this._device = device;
            _device.ChannelDataUpdatedEvent += ModelChannelDataUpdatedEvent;
            _device.ThresholdDataUpdatedEvent += ModelThresholdDataUpdatedEvent;
        }

        private void ModelThresholdDataUpdatedEvent(object sender, EventArgs<ThresholdData> e)
        {
            if (e.Data.ChannelIndex == ChannelNumber) {
                this.ApplyThresholdData(e.Data);
            }
        }

        private void ModelChannelDataUpdatedEvent(object sender, EventArgs<ChannelData> e)
        {
            if (e.Data.Channel == ChannelNumber) {
                this.ApplyChannelData(e.Data);
            }
        }

        /// <summary>
        /// This input is always active as we are currently not able to ask the inputmodule if this channel is active or not.
        /// If it is disabled the channel data just won't arrive, leading to an empty view.
        /// </summary>
        public override bool IsEnabled { get => true; }

        public override void OnEnter()
        {
            _device.ScheduleAnalogInputDataRefresh(ChannelNumber);
            HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Fca.Help.HelpTdr_{0}.html"));
        }
    }
}
