/*
 * Wraps one OutputViewProperties for a single output and forwards both kinds of device update to
 * it, so the view binds to Properties while callers keep one object per output. Construction reads
 * that output's channel configuration from the device straight away.
 */
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Model;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Operations;

namespace lanleLor.Aax.ViewModels.Outputs
{
    /// <summary>
    /// View model for simplified output view.
    /// </summary>
    public class SimpleOutputViewModel : ViewModelBase
    {
        public OutputViewProperties Properties { get; }

        public SimpleOutputViewModel(int outputIndex, SignalType outputType, IAaxDevice device)
        {
            Properties = new OutputViewProperties(outputIndex, outputType, device);
        }

        public void Update(AaxChannelData channelData)
        {
            Properties.Update(channelData);
        }

        public void Update(RdStateData stateData)
        {
            Properties.Update(stateData);
        }
    }


}
