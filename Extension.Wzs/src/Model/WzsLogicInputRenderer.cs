/*
 * Turns a logic gate's raw input byte into a localized description: 0 means not used, then four
 * codes a channel (threshold 1 and 2, each falls below and exceeded), then group objects, where an
 * odd code means normal and an even code inverted.
 */
using lanleLor.Utils;
using AnalogLocalization = lanleLor.AnalogDevice.Localization.LocalizableStrings;

namespace lanleLor.Wzs.Model
{
    internal class WzsLogicInputRenderer : IWzsLogicInputRenderer
    {
        private const int CodesPerChannel = 4;

        public string RenderInput(byte inputConfigurationRaw)
        {
            if (inputConfigurationRaw == 0)
                return AnalogLocalization.Localized("NotUsed");

            int lastChannelCode = CodesPerChannel * new WzsDeviceDescriptor().NumberOfInputChannels;
            if (inputConfigurationRaw <= lastChannelCode)
            {
                var leftOver = (inputConfigurationRaw - 1) % CodesPerChannel;
                char channel = 'a'.Offset((inputConfigurationRaw - 1) / CodesPerChannel);
                int thresholdNumber = leftOver <= 1 ? 1 : 2;
                return string.Format(AnalogLocalization.Localized(leftOver % 2 != 0 ? "ChannelThresholdValueFallsExceeded" : "ChannelThresholdValueFallsBelow"),
                    channel, thresholdNumber);
            }

            var groupObjectCode = inputConfigurationRaw - lastChannelCode - 1;
            return string.Format(AnalogLocalization.Localized(groupObjectCode % 2 == 0 ? "GroupObjectInput" : "GroupObjectInputInverted"), groupObjectCode / 2 + 1);
        }
    }
}
