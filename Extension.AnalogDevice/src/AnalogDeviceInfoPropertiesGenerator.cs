/*
 * Wraps a device descriptor together with a names generator built for the same descriptor type.
 * The constructor reads the descriptor's main communication object id and keeps it for this
 * instance. The factory methods build the device info properties of the configuration reads
 * (configuration id written to 0xCC, configuration read back), the channel data reads (read id and
 * channel written to 0xC9, reply read back) and the set-data write (0xCA); device generators
 * start from these and change what differs.
 */
using System.Globalization;
using lanleLor.AnalogDevice.Communication.AccessModes;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Base;

namespace lanleLor.AnalogDevice
{
    public class AnalogDeviceInfoPropertiesGenerator<T> : IAnalogDeviceInfoPropertiesGenerator where T : IAnalogDeviceDescriptor, new()
    {
        private const byte ReadChannelConfigurationPropertyId = 0xCD;
        private const byte ReadDataPropertyId = 0xC9;
        private const byte SetDataPropertyId = 0xCA;
        private const byte SetDataLength = 8;

        protected readonly IAnalogDevicePropertiesNamesGenerator NamesGenerator;

        protected readonly T DeviceDescriptor;
        private readonly byte _objectId;

        public AnalogDeviceInfoPropertiesGenerator(T deviceDescriptor)
        {
            NamesGenerator = new AnalogDevicePropertiesNamesGenerator<T>();
            _objectId = deviceDescriptor.MainCommunicationObjectId;
            DeviceDescriptor = deviceDescriptor;
        }

        /// <summary>
        /// A property on the main communication object, read through the access mode TAccessMode;
        /// the caller sets its id, name, data and length.
        /// </summary>
        protected DeviceInfoProperty CreateSetConfigurationPropertyBase<TAccessMode>() where TAccessMode : PropertiesAccessModeBase, new()
        {
            var accessMode = new TAccessMode();
            return new DeviceInfoProperty
            {
                PropertiesAccess = accessMode,
                PropertiesAccessMode = accessMode,
                ObjectId = _objectId,
                EibPropertyDataType = PropertiesNames.PtUnsignedChar,
                Index = 0x01,
                ChannelsAware = "NoChannels",
                Priority = 1,
                MaxNumberOfChannelsSpecified = false
            };
        }

        /// <summary>
        /// Configuration of one analog input, read once at connection: the encoded channel is the
        /// configuration id, and the reply holds the fields ChannelConfiguration.Fill decodes.
        /// </summary>
        protected virtual DeviceInfoProperty CreatePidReadInputChannelConfigurationProperty(byte channelNumber)
        {
            var property = CreateSetConfigurationPropertyBase<SetConfReadIdAccessMode>();
            property.ObjectId = DeviceDescriptor.AnalogInputsObjectIndex;
            property.PropertyId = ReadChannelConfigurationPropertyId;
            property.Name = NamesGenerator.CreateReadInputChannelConfigurationPropertyName(channelNumber);
            property.Group = PropertiesNames.SetReadIdAndReadInputChannelConfiguration;
            property.PropertyName = property.Name;
            property.Data = Utils.EncodeInputChannelAndThresholdNumber(channelNumber, 0).ToString(CultureInfo.InvariantCulture);
            property.Elements = 4;
            property.ReadOnConnectionInit = true;
            return property;
        }

        /// <summary>
        /// Data of one analog input, refreshed cyclically: Data is the RdChData id and the channel,
        /// so channel 2 gives "0x0F,0x02".
        /// </summary>
        protected virtual DeviceInfoProperty CreatePidReadChannelDataProperty(byte channelNumber)
        {
            var property = CreateSetConfigurationPropertyBase<SetReadDataIdAccessMode>();
            property.ObjectId = DeviceDescriptor.AnalogInputsObjectIndex;
            property.PropertyId = ReadDataPropertyId;
            property.Name = NamesGenerator.CreateReadChanneldDataPropertyName(channelNumber);
            property.Group = PropertiesNames.SetReadIdAndReadChannelData;
            property.PropertyName = property.Name;
            property.Data = $"0x{ReadDataCommandsIds.RdChData:X2},0x{channelNumber:X2}";
            property.Elements = DeviceDescriptor.NumberOfBytesInReadChannelData;
            property.Refresh = true;
            return property;
        }

        /// <summary>
        /// The write of a value to the given object (WrSetValue frame: id, command, channel, access,
        /// four value bytes).
        /// </summary>
        public virtual DeviceInfoProperty CreatePidSetDataProperty(byte objectIdx)
        {
            var property = CreateSetConfigurationPropertyBase<WriteOnlyAccess>();
            property.ObjectId = objectIdx;
            property.PropertyId = SetDataPropertyId;
            property.Name = "SetData";
            property.Group = "SetData";
            property.PropertyName = "SetData";
            property.Elements = SetDataLength;
            property.WriteOnly = true;
            property.WriteOnlySpecified = true;
            return property;
        }
    }
}
