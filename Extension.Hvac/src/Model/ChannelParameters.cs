/*
 * Decodes channel parameters from raw bytes. The whole second byte is cast to HeatingStage, so
 * rawData needs at least two entries.
 */
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model
{
    public class ChannelParameters
    {
        public HeatingStage HeatingStage { get; }

        public ChannelParameters(byte[] rawData)
        {
            HeatingStage = (HeatingStage) rawData[1];
        }

        public override string ToString() => $"HeatingStage: {HeatingStage}";
    }
}
