/*
 * Supplies the configuration step for reading one output channel: a one-byte ControlCommand write
 * to object 6 whose value comes from the requested property's Data string.
 * OutputAccessOperationsFactory creates it.
 */
using System;
using System.Globalization;
using lanleLor.AnalogDevice.Communication.Operations;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;

namespace lanleLor.Fca.Communication.Operations
{
    /// <summary>
    /// Sets the output channel to be read and reads the parameter of the channel.
    /// </summary>
    public class SetChannelAndReadOutputParameter : SetReadIdAndPerformActionOperationBase
    {
        public const byte OutputHandlingObjectIndex = 0x06;
        public const byte ControlCommandPropertyIndex = 200;

        public SetChannelAndReadOutputParameter(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(timeDrivenCommandQueue, operationRequest, deviceInfo)
        {
        }

        public override object GetConfigurationData()
        {
            // Data must be hex text with an optional lowercase "0x" prefix, so "0x03" gives 3.
            // Values above 0xFF, or text that is not hex, make byte.Parse throw.
            byte b = byte.Parse(base.DeviceInfoProperty.Data.Replace("0x", string.Empty), NumberStyles.HexNumber);

            return new[] { b };
        }

        /// <summary>
        /// Gets the configuration property.
        /// </summary>
        /// <returns></returns>
        public override DeviceInfoProperty GetConfigurationProperty()
        {
            // Same object 6 and property 200 that OutputController writes commands to, sized to
            // the single byte from GetConfigurationData.
            return new DeviceInfoProperty()
            {
                PropertyId = ControlCommandPropertyIndex,
                ObjectId = OutputHandlingObjectIndex,
                EibPropertyDataType = "PT_UNSIGNED_CHAR",
                ChannelsAware = "NoChannels",
                Elements = 1,
                Index = 1
            };
        }
    }
}
