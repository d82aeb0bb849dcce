/*
 * Specializes the shared temperature-dependent resistance input screen: Pt100 and Pt1000 readings
 * on channels 1 and 3 get an ohm unit while everything else keeps the base unit, and entering the
 * screen runs the base entry logic before queuing an input refresh for its channel.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Interfaces;
using System.Windows;

namespace lanleLor.Aes.ViewModels
{
    public class AesInputTemperatureDependentResistanceViewModel : InputTemperatureDependentResistanceViewModel
    {
        public AesInputTemperatureDependentResistanceViewModel(ChannelConfiguration channelConfiguration, IAnalogDevice model, SignalType signalType, IHelpDisplayer helpDisplayer) : base(model, channelConfiguration, signalType, helpDisplayer)
        {
        }

        /// <summary>
        /// Takes the same arguments with the first two swapped, and both constructors pass them on
        /// to the base in one order.
        /// </summary>
        public AesInputTemperatureDependentResistanceViewModel(IAnalogDevice model, ChannelConfiguration channelConfiguration, SignalType signalType, IHelpDisplayer helpDisplayer) : base(model, channelConfiguration, signalType, helpDisplayer)
        {
        }

        public override string GetUnitForChannel(byte channelNumber, SignalType signalType)
        {            
            if (channelNumber == 1 || channelNumber == 3)
            {
                if (signalType == SignalType.Pt100 || signalType == SignalType.Pt1000)
                {
                    return "Ω";
                }
            }

            // Other channels, and other signal types on channels 1 and 3, land here; for example,
            // channel 2 with Pt100 keeps the base unit.
            return base.GetUnitForChannel(channelNumber, signalType);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Queued only after the base entry logic has run, and for this screen's channel alone.
            Device.ScheduleAnalogInputDataRefresh(ChannelNumber);
        }
    }
}
