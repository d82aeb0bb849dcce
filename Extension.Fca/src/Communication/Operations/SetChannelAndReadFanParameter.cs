/*
 * Supplies the configuration step for reading one fan channel: a one-byte ControlCommand write to
 * object 7 whose value is parsed from the requested property's Data. FanAccessOperationsFactory
 * creates it.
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
    /// Sets the fan channel to be read and reads channel parameters.
    /// </summary>
    public class SetChannelAndReadFanParameter : SetReadIdAndPerformActionOperationBase
    {
        public const byte FanAccessObjectIndex = 0x07;
        public const byte ControlCommandPropertyIndex = 200;

        public SetChannelAndReadFanParameter(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(timeDrivenCommandQueue, operationRequest, deviceInfo)
        {
        }

        public override object GetConfigurationData()
        {
            // Data must be hex text with an optional lowercase "0x" prefix, so "0x01" gives 1.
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
            // Same object 7 and property 200 that FanController writes to, sized to the single
            // byte from GetConfigurationData.
            return new DeviceInfoProperty()
            {
                PropertyId = ControlCommandPropertyIndex,
                ObjectId = FanAccessObjectIndex,
                EibPropertyDataType = "PT_UNSIGNED_CHAR",
                ChannelsAware = "NoChannels",
                Elements = 1,
                Index = 1
            };
        }
    }
}
