/*
 * Builds the DeviceInfoProperty descriptions and DeviceInfo sets used to talk to AA/X analog
 * output modules. Each property pairs a property id with a data payload whose first byte is a
 * command from AaxCommandsIds, followed by a channel byte or a packed channel-and-scene byte. The
 * single-property factories start from a base template and take their Name from the injected names
 * generator. The Get methods run those factories over every analog output channel that the
 * inherited NamesGenerator reports. Scene-data payloads pack channel and scene into one byte
 * through EncodeChannelAndSceneNumbers.
 */
namespace lanleLor.Aax.Model
{
    using System;
    using System.Globalization;
    using System.Linq;
    using global::Knx.Bus.Common;
    using Utils;
    using AnalogDevice;
    using AnalogDevice.Communication.AccessModes;
    using AnalogDevice.Interfaces;
    using Base;
    using Communication;
    using global::lanleLor.Communication.PropertiesGenerator;
    using Interfaces;

    /// <summary>
    /// Provides device info properties for Analog Device module.
    /// </summary>
    public class AaxDeviceInfoPropertiesGenerator<T> : AnalogDeviceInfoPropertiesGenerator<T>, IAaxDeviceInfoPropertiesGenerator where T : IAnalogDeviceDescriptor, new()
    {
        /// <summary>
        /// The number of bytes in custom RdSceneData response (without header).
        /// </summary>
        public const int NumberOfBytesInRdSceneData = 4;

        /// <summary>
        /// The number of bytes in custom RdStateData responses (without header).
        /// </summary>
        public const int NumberOfBytesInRdStateData = 3;

        /// <summary>
        /// Supplies the per-channel and per-scene Name strings; it is set once in the constructor
        /// and never replaced.
        /// </summary>
        private readonly IAaxPropertiesNamesGenerator _propertiesNamesGenerator;

        /// <summary>
        /// Initializes a new instance of the <see cref="AaxDeviceInfoPropertiesGenerator{T}"/> class.
        /// </summary>
        /// <param name="namesGenerator">The properties naming generator.</param>
        public AaxDeviceInfoPropertiesGenerator(IAaxPropertiesNamesGenerator namesGenerator) : base(new T())
        {
            _propertiesNamesGenerator = namesGenerator;
        }

        /// <summary>
        /// Packs the channel into the low nibble and the scene into the high nibble, so channel 3
        /// with scene 2 gives 0x23. Channel bits above 0x0F are masked away, and a scene above 15
        /// loses its upper bits when the result is cast to byte.
        /// </summary>
        public byte EncodeChannelAndSceneNumbers(byte channelNumber, byte sceneNumber)
        {
            return (byte) ((channelNumber & 0x0F) | (sceneNumber << 4));
        }

        /// <summary>
        /// Creates a device info property use to update SetData property. It's has a different identifier for
        /// for AA/X module.
        /// </summary>
        /// <param name="objectIdx">The index of object.</param>
        /// <returns>A new instance of a <see cref="DeviceInfoProperty"/>.</returns>
        public override DeviceInfoProperty CreatePidSetDataProperty(byte objectIdx)
        {
            var result = base.CreatePidSetDataProperty(objectIdx);
            // The access is set in both forms: as text, through the explicit string conversion of
            // PropertiesAccessModeBase, and as the mode object itself.
            result.PropertiesAccess = (string) (PropertiesAccessModeBase) new WriteOnlyAccess();
            result.PropertiesAccessMode = new WriteOnlyAccess();
            result.WriteOnlySpecified = true;
            result.WriteOnly = true;
            // These two lines override the element count and object id from the base template with
            // eight elements on the given object index.
            result.Elements = (byte) 8;
            result.ObjectId = objectIdx;
            return result;
        }

        /// <summary>
        /// Builds the scene-configuration read for one channel on property id 206, expecting 18
        /// elements. Its Data is the channel encoded by Utils.EncodeInputChannelAndThresholdNumber
        /// with threshold 0, written as invariant-culture decimal text. The property is read when
        /// the connection is initialised and is not refreshed afterwards.
        /// </summary>
        public DeviceInfoProperty CreatePidReadSceneConfig(byte channelNumber)
        {
            var result = CreateSetConfigurationPropertyBase<SetConfReadIdAccessMode>();
            result.PropertyId = 206;
            result.Name = _propertiesNamesGenerator.CreateReadSceneConfigPropertyName(channelNumber);
            result.Group = AaxPropertiesNames.SetReadIdAndReadSceneConfiguration;
            result.PropertyName = $"{result.Group}_{channelNumber}";
            result.Elements = (byte) 18;
            result.Data = Utils.EncodeInputChannelAndThresholdNumber(channelNumber, 0).ToString(CultureInfo.InvariantCulture);
            result.ReadOnConnectionInit = true;
            result.Refresh = false;
            result.ChannelsAware = "NoChannels";
            return result;
        }

        /// <summary>
        /// Builds the RdSceneData request for one channel and assignment on property id 201,
        /// expecting five elements. Data is comma-separated hex text of three bytes: the command,
        /// the packed channel and assignment, and the scene action byte. For example, channel 1
        /// with assignment 2 gives "0x10,0x21," followed by the action byte.
        /// </summary>
        public DeviceInfoProperty CreatePidReadSceneDataProperty(byte channelNumber, byte assignmentIndex, SceneAction sceneAction)
        {
            var result = CreateSetConfigurationPropertyBase<SetReadDataIdAccessMode>();
            result.PropertyId = 201;
            result.Name = _propertiesNamesGenerator.CreateReadSceneDataPropertyName(channelNumber, assignmentIndex);
            result.Group = AaxPropertiesNames.SetReadIdAndReadSceneData;
            // Every assignment of a channel shares this PropertyName; only Name includes the
            // assignment index.
            result.PropertyName = $"{result.Group}_{channelNumber}";
            result.Elements = (byte) 5;
            result.Data = $"0x{AaxCommandsIds.RdSceneData:X2},0x{EncodeChannelAndSceneNumbers(channelNumber, assignmentIndex):X2},0x{(byte) sceneAction:X2}";
            return result;
        }

        /// <summary>
        /// Reuses the scene-configuration property as a template and turns it into a write-only,
        /// four-element write to property 201 on the main communication object. Data and
        /// ChannelsAware are not reassigned, so they keep the values that CreatePidReadSceneConfig
        /// set.
        /// </summary>
        public DeviceInfoProperty CreateRecallSceneDataProperty(byte channelNumber, byte assignmentIndex)
        {
            var result = CreatePidReadSceneConfig(channelNumber);
            result.ObjectId = DeviceDescriptor.MainCommunicationObjectId;
            result.Refresh = false;
            result.ReadOnConnectionInit = false;
            result.Elements = 4;
            result.PropertyId = 201;
            result.WriteOnly = true;
            result.WriteOnlySpecified = true;
            result.Name = _propertiesNamesGenerator.CreateReadSceneDataPropertyName(channelNumber, assignmentIndex); 
            result.Group = AaxPropertiesNames.SetReadIdAndReadSceneData;
            result.PropertyName = $"{result.Group}_{channelNumber}";
            result.PropertiesAccess = (string) (PropertiesAccessModeBase) new WriteOnlyAccess();
            result.PropertiesAccessMode = new WriteOnlyAccess();
            return result;
        }

        /// <summary>
        /// Builds the RdStateData request for one channel on property 201 with three elements;
        /// channel 2 gives Data "0x11,0x02".
        /// </summary>
        protected DeviceInfoProperty CreatePidReadStateDataProperty(byte channelNumber)
        {
            var result = CreateSetConfigurationPropertyBase<SetReadDataIdAccessMode>(); 
            result.PropertyId = 201;
            result.Name = _propertiesNamesGenerator.CreateReadStateDataPropertyName(channelNumber);
            result.Group = AaxPropertiesNames.SetReadIdAndReadStateData;
            result.PropertyName = $"{result.Group}_{channelNumber}";
            result.Elements = (byte) 3;
            result.Data = $"0x{AaxCommandsIds.RdStateData:X2},0x{channelNumber:X2}";
            return result;
        }

        /// <summary>
        /// Returns one scene-configuration property per analog output channel, in the order
        /// NamesGenerator.AnalogOutputChannels yields them.
        /// </summary>
        public DeviceInfo GetReadSceneConfigurationProperties()
        {
            return new DeviceInfo
            {
                Properties = NamesGenerator.AnalogOutputChannels.Select(CreatePidReadSceneConfig).ToArray()
            };
        }

        /// <summary>
        /// Produces read properties channel by channel, covering assignments 0 through
        /// numberOfScenes - 1 on every output channel, so two channels and three scenes give six
        /// properties. Zero scenes gives an empty array, and a negative count makes
        /// Enumerable.Range throw ArgumentOutOfRangeException.
        /// </summary>
        public DeviceInfo GetReadSceneDataProperties(int numberOfScenes)
        {
            var allProperties =
                NamesGenerator.AnalogOutputChannels.SelectMany(channelIndex => Enumerable.Range(0, numberOfScenes).Select(assignmentIndex => CreatePidReadSceneDataProperty(channelIndex, (byte) assignmentIndex, SceneAction.Read)));

            return new DeviceInfo
            {
                Properties = allProperties.ToArray()
            };
        }

        /// <summary>
        /// Unlike the other Get methods, this one builds each property through a
        /// PropertyBasedBuilder. Each property is a write of [RdStateData, channel] followed by a
        /// read of three elements on property 201 of the main communication object, named by group
        /// and channel. One builder instance is reused for every channel.
        /// </summary>
        public DeviceInfo GetReadStateDataProperties()
        {
            IBuilder builder = new PropertyBasedBuilder();
            var allProperties =
                NamesGenerator.AnalogOutputChannels.Select(outputChannel => builder.WriteProperty(201, DeviceDescriptor.MainCommunicationObjectId, new byte[] {AaxCommandsIds.RdStateData, outputChannel}, PropertyDataType.PDT_UNSIGNED_CHAR, 1)
                    .ReadProperty(201, DeviceDescriptor.MainCommunicationObjectId, 3, PropertyDataType.PDT_UNSIGNED_CHAR, 1)
                    .Build($"{AaxPropertiesNames.SetReadIdAndReadStateData}_{outputChannel}"));

            return new DeviceInfo
            {
                Properties = allProperties.ToArray()
            };
        }
    }
}
