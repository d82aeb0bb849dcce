/*
 * Sets up the model for this device by building its scaling, channel, calculation and
 * channel-information parts from the shared data. It fixes nine input channels, two thresholds per
 * channel and no logger instances. It then exposes the overview and clock readings in the typed
 * form the view models read.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Communication.Interfaces;

namespace lanleLor.Wss.Model
{
    public class WssModel : AnalogDeviceModelBase<WssDeviceDescriptor>, IWssModel
    {
        public WssModel(CommonData data, IConversionService conversionService, ICommunicationService communicationService)
            : base(data, conversionService, communicationService)
        {
            ScallingService = new WssScalingService(this);
            ChannelsConfigurations = InitializeChannelsConfigurations<WssChannelConfiguration>(data);
            CalculationConfigurations = InitializeCalulcationConfigurations();
            NumberOfInputChannels = 9;
            NumberOfThresholdsPerChannel = 2;
            NumberOfLoggerInstances = 0;
            ChannelInformation = new WssChannelInformation(this);
        }

        public ReadConfigOverview ReadConfigOverview
        {
            // Casts the base overview to this device's type; if the runtime object is of another
            // type, this throws InvalidCastException.
            get { return (ReadConfigOverview)((IAnalogDeviceModel)this).ReadConfigOverview; }
        }

        RdDateTime IWssModel.RdDateTime
        {
            get { return RdDateTime; }
        }
    }
}
