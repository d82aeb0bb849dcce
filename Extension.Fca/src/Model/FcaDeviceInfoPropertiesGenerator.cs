/*
 * Builds the DeviceInfoProperty tables that tell the host how to read and write each fan-coil
 * channel over the bus. Every public Get method maps one channel list from a names generator
 * through a private factory, giving one property per channel, and wraps the array in a DeviceInfo
 * that FcaExtension appends to its own. Configuration properties are marked for reading when the
 * connection starts, whereas data properties are marked Refresh and are not read at start. Most
 * factories start from CreateBaseProperty or an inherited analog-device factory and then override
 * object index, name, group and element count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.AccessModes;
using lanleLor.Base;
using lanleLor.Fca.Communication.AccessModes;
using lanleLor.Fca.Model.Properties;

namespace lanleLor.Fca.Model
{
  public class FcaDeviceInfoPropertiesGenerator : AnalogDeviceInfoPropertiesGenerator<FcaDeviceDescriptor>
  {
    internal const string FanSpeedSwitch = "FanSpeedSwitch";

    /// <summary>
    /// Used by GetFanAdditionalDataProperties as a name prefix, so channel 2 produces the name
    /// FanStatusSwitchOrOnOff_2.
    /// </summary>
    internal const string FanStatusSwitchOrOnOff = "FanStatusSwitchOrOnOff";

    internal const string FanStatusControlValueA = "FanStatusControlValueA";

    internal const string FanStatusControlValueB = "FanStatusControlValueB";

    /// <summary>
    /// This is the same descriptor passed to the base, held with its concrete type so the fan,
    /// output, valve and binary-input object indexes can be read.
    /// </summary>
    private readonly FcaDeviceDescriptor _devDescriptor;

    /// <summary>
    /// Supplies the FCA channel lists and property names; the priorities and analog-input lists
    /// come from the inherited NamesGenerator instead.
    /// </summary>
    private readonly IFcaPropertiesNamesGenerator _namesGenerator;

    public FcaDeviceInfoPropertiesGenerator(
      FcaDeviceDescriptor deviceDescriptor,
      IFcaPropertiesNamesGenerator namesGenerator)
      : base(deviceDescriptor)
    {
      _devDescriptor = deviceDescriptor;
      _namesGenerator = namesGenerator;
    }

    /// <summary>
    /// Starts from the inherited input-channel configuration property and retargets it at the valve
    /// object with 0x35 elements; PropertyName gets the channel suffix, so channel 1 gives
    /// SetReadIdAndReadValveChannelConfiguration_1.
    /// </summary>
    private DeviceInfoProperty CreatePidReadValveDeviceConfigurationProperty(byte channelNumber)
    {
      var property = this.CreatePidReadInputChannelConfigurationProperty(channelNumber);
      property.ObjectId = _devDescriptor.ValveDevicesObjectIndex;
      property.Name = _namesGenerator.CreateReadValveChannelConfigurationPropertyName(channelNumber);
      property.Group = "SetReadIdAndReadValveChannelConfiguration";
      property.PropertyName = $"SetReadIdAndReadValveChannelConfiguration_{channelNumber}";
      property.Elements = 0x35;

      return property;
    }

    /// <summary>
    /// Built as property 0xCB on the output object, read at connection start through
    /// CreateBaseConfigurationProperty, with 0x0A elements per channel.
    /// </summary>
    private DeviceInfoProperty CreateOutputConfigurationProperty(byte channelNumber)
    {
      var property = this.CreateBaseConfigurationProperty<OutputAccessMode>(
        _devDescriptor.OutputDevicesObjectIndex,
        0xCB,
        channelNumber,
        "50051");
      property.Name = _namesGenerator.CreateFanOrOutputConfigurationPropertyName(channelNumber);
      property.Group = "SetReadIdAndFanOrOutputConfiguration";
      property.Elements = 0x0A;

      return property;
    }

    /// <summary>
    /// Shares the 0xCB property id with the output configuration but targets the fan object, with
    /// 0x1C elements.
    /// </summary>
    private DeviceInfoProperty CreateFanConfigurationProperty(byte channelNumber)
    {
      var property = this.CreateBaseConfigurationProperty<FanAccessMode>(
        _devDescriptor.FanDevicesObjectIndex,
        0xCB,
        channelNumber,
        "50054");
      property.Name = _namesGenerator.CreateFanConfigurationPropertyName(channelNumber);
      property.Group = "SetReadIdAndFanConfiguration";
      property.Elements = 0x1C;

      return property;
    }

    /// <summary>
    /// Data is overwritten with the plain decimal channel number, so channel 12 gives "12" instead
    /// of the "0x0C" the base helper wrote.
    /// </summary>
    private DeviceInfoProperty CreateBinaryInputConfigurationProperty(byte channelNumber)
    {
      var property = this.CreateBaseConfigurationProperty<lanleLor.AnalogDevice.Communication.AccessModes.SetConfReadIdAccessMode>(
        _devDescriptor.BinaryInputsObjectIndex,
        0xCD,
        channelNumber,
        "50055");
      property.Data = channelNumber.ToString(CultureInfo.InvariantCulture);
      property.Name = _namesGenerator.CreateBinaryInputConfigurationPropertyName(channelNumber);
      property.Group = "SetReadInAndReadBinaryInputConfiguration";
      property.Elements = 0x17;

      return property;
    }

    /// <summary>
    /// Index selects the fan communication object passed in, instead of the 0x01 the other
    /// factories use; Name is the caller's prefix plus the channel, so prefix
    /// FanStatusSwitchOrOnOff and channel 3 give FanStatusSwitchOrOnOff_3.
    /// </summary>
    private DeviceInfoProperty CreateReadFanProperty(
      byte channelNumber,
      byte fanCommunicationObjectIdx,
      string propertyName)
    {
      return new DeviceInfoProperty
        {
          PropertiesAccess = new FanAccessMode(),
          Name = $"{propertyName}_{channelNumber}",
          ObjectName = "50054",
          PropertyId = 0xC9,
          Data = $"0x{channelNumber:X2}",
          ObjectId = this._devDescriptor.FanDevicesObjectIndex,
          EibPropertyDataType = "PT_UNSIGNED_CHAR",
          Index = fanCommunicationObjectIdx,
          ChannelsAware = "NoChannels",
          Elements = 0x02,
          Refresh = true,
          Priority = 1,
          MaxNumberOfChannelsSpecified = false
        };
    }
    
    /// <summary>
    /// Keeps everything from the base property and changes only Elements, setting it to 5.
    /// </summary>
    public override DeviceInfoProperty CreatePidSetDataProperty(byte objectIdx)
    {
      var pidSetDataProperty = base.CreatePidSetDataProperty(objectIdx);
      pidSetDataProperty.Elements = 0x05;
      return pidSetDataProperty;
    }


    /// <summary>
    /// Output data: property 0xCA on object 0x06 with three elements, marked Refresh and not read
    /// at connection start.
    /// </summary>
    private DeviceInfoProperty CreateOutputDataProperty(byte channelNumber)
    {
      return new DeviceInfoProperty
        {
          PropertiesAccess = new OutputAccessMode(),
          ObjectId = 0x06,
          ObjectName = "50051",
          PropertyId = 0xCA,
          Data = $"0x{channelNumber:X2}",
          Name = this._namesGenerator.CreateOutputDataPropertyName(channelNumber),
          Group = "SetReadIdAndReadOutputData",
          EibPropertyDataType = "PT_UNSIGNED_CHAR",
          Index = 0x01,
          ChannelsAware = "NoChannels",
          Elements = 0x03,
          ReadOnConnectionInit = false,
          Refresh = true,
          Priority = 1,
          MaxNumberOfChannelsSpecified = false
        };
    }

    /// <summary>
    /// Data carries two bytes, the fixed 0x0F followed by the channel, so channel 2 gives
    /// "0x0F,0x02".
    /// </summary>
    private DeviceInfoProperty CreatePidReadValveDeviceDataProperty(byte channelNumber)
    {
      var property = this.CreatePidReadChannelDataProperty(channelNumber);
      property.ObjectId = _devDescriptor.ValveDevicesObjectIndex;
      property.Name = _namesGenerator.CreateReadValveChannelDataPropertyName(channelNumber);
      property.Group = "SetReadIdAndReadValveChannelData";
      property.Elements = 0x04;
      property.Refresh = true;
      property.ReadOnConnectionInit = false;
      property.Data = $"0x{0x0F:X2},0x{channelNumber:X2}";

      return property;
    }

    /// <summary>
    /// Reuses the inherited channel data property, keeping its Data, and points it at the
    /// binary-input object with four elements, refreshed and not read at start.
    /// </summary>
    private DeviceInfoProperty CreateBinaryInputReadDataProperty(byte channelNumber)
    {
      var property = this.CreatePidReadChannelDataProperty(channelNumber);
      property.ObjectName = "50.055";
      property.ObjectId = _devDescriptor.BinaryInputsObjectIndex;
      property.Name = _namesGenerator.CreateReadBinaryInputDataPropertyName(channelNumber);
      property.Group = "SetReadIdAndReadBinaryInputChannelData";
      property.Elements = 0x04;
      property.Refresh = true;
      property.ReadOnConnectionInit = false;

      return property;
    }

    /// <summary>
    /// Targets property 0xC9 on the valve object; Data is 0x10 followed by the channel, so channel
    /// 4 gives "0x10,0x04".
    /// </summary>
    protected DeviceInfoProperty CreatePidReadChannelDataPriorities(byte channelNumber)
    {
      var property = this.CreateSetConfigurationPropertyBase<SetReadDataIdAccessMode>();
      property.ObjectId = _devDescriptor.ValveDevicesObjectIndex;
      property.PropertyId = 0xC9;
      property.Name = this.NamesGenerator.CreateReadChannelPrioritiesPropertyName(channelNumber);
      property.Group = "SetReadIdAndReadChannelPriorities";
      property.PropertyName = $"SetReadIdAndReadChannelPriorities_{channelNumber}";
      property.Elements = 0x03;
      property.Data = $"0x{0x10:X2},0x{channelNumber:X2}";

      return property;
    }

    /// <summary>
    /// Fan data: property 0xCA on object 0x07 with six elements, refreshed and not read at
    /// connection start.
    /// </summary>
    private DeviceInfoProperty CreateFanDataProperty(byte channelNumber)
    {
      return new DeviceInfoProperty
        {
          PropertiesAccess = new FanAccessMode(),
          ObjectId = 0x07,
          ObjectName = "50054",
          PropertyId = 0xCA,
          Data = $"0x{channelNumber:X2}",
          Name = this._namesGenerator.CreateFanDataPropertyName(channelNumber),
          Group = "SetReadIdAndReadFanData",
          EibPropertyDataType = "PT_UNSIGNED_CHAR",
          Index = 0x01,
          ChannelsAware = "NoChannels",
          Elements = 0x06,
          ReadOnConnectionInit = false,
          Refresh = true,
          Priority = 1,
          MaxNumberOfChannelsSpecified = false
        };
    }

    /// <summary>
    /// Every configuration property built through this helper is marked ReadOnConnectionInit, so it
    /// is fetched as soon as a connection is established.
    /// </summary>
    private DeviceInfoProperty CreateBaseConfigurationProperty<T>(
      byte objectIdx,
      byte propertyIdx,
      byte channelNumber,
      string objectName)
      where T : PropertiesAccessModeBase, new()
    {
      var baseProperty = this.CreateBaseProperty<T>(objectIdx, propertyIdx, channelNumber, objectName);
      baseProperty.Data = $"0x{channelNumber:X2}";
      baseProperty.ReadOnConnectionInit = true;
      return baseProperty;
    }

    /// <summary>
    /// Shared skeleton for the channel properties. It creates a fresh access-mode instance of T for
    /// each property and sets unsigned-char data, Index 0x01, no channel expansion and priority 1.
    /// Data is the channel as two-digit upper-case hex, so channel 10 gives "0x0A".
    /// </summary>
    private DeviceInfoProperty CreateBaseProperty<T>(
      byte objectIdx,
      byte propertyIdx,
      byte channelNumber,
      string objectName)
      where T : PropertiesAccessModeBase, new()
    {
      return new DeviceInfoProperty
        {
          PropertiesAccess = new T(),
          ObjectId = objectIdx,
          ObjectName = objectName,
          PropertyId = propertyIdx,
          Data = $"0x{channelNumber:X2}",
          EibPropertyDataType = "PT_UNSIGNED_CHAR",
          Index = 0x01,
          ChannelsAware = "NoChannels",
          Priority = 1,
          MaxNumberOfChannelsSpecified = false
        };
    }


    /// <summary>
    /// Creates one property per valve channel; an empty channel list yields an empty Properties
    /// array, not null.
    /// </summary>
    public DeviceInfo GetValveDeviceChannelsConfigurationProperties()
    {
      return new DeviceInfo { Properties = this._namesGenerator.ValveDeviceChannels.Select(this.CreatePidReadValveDeviceConfigurationProperty).ToArray() };
    }

    public DeviceInfo GetFanConfigurationProperties()
    {
      return new DeviceInfo
        {
          Properties =
            this._namesGenerator.FanChannels.Select(this.CreateFanConfigurationProperty).ToArray()
        };
    }

    public DeviceInfo GetOutputConfigurationProperties()
    {
      return new DeviceInfo
        {
          Properties =
            this._namesGenerator.OutputChannels.Select(this.CreateOutputConfigurationProperty).ToArray()
        };
    }

    public DeviceInfo GetBinaryInputConfigurationProperties()
    {
      return new DeviceInfo
        {
          Properties =
            this._namesGenerator.BinaryInputChannels.Select(this.CreateBinaryInputConfigurationProperty).ToArray()
        };
    }

    /// <summary>
    /// Output and fan data both iterate FanOrOutputChannels, so every such channel receives one
    /// output data property and one fan data property.
    /// </summary>
    public DeviceInfo GetOutputDataProperties()
    {
      return new DeviceInfo
        {
          Properties = this._namesGenerator.FanOrOutputChannels.Select(this.CreateOutputDataProperty).ToArray()
        };
    }

    public DeviceInfo GetValeDeviceChannelsDataProperties()
    {
      return new DeviceInfo { Properties = this._namesGenerator.ValveDeviceChannels.Select(this.CreatePidReadValveDeviceDataProperty).ToArray() };
    }

    /// <summary>
    /// Draws its channels and names from the inherited analog-input list and names generator.
    /// </summary>
    public DeviceInfo GetReadChannelPrioritiesProperties()
    {
      return new DeviceInfo
        {
          Properties =
            this.NamesGenerator.AnalogInputChannels.Select(this.CreatePidReadChannelDataPriorities).ToArray()
        };
    }

    public DeviceInfo GetFanDataProperties()
    {
      return new DeviceInfo
        {
          Properties = this._namesGenerator.FanOrOutputChannels.Select(this.CreateFanDataProperty).ToArray()
        };
    }

    /// <summary>
    /// Generates only the switch-or-on/off status, reading Index 0x06 on each fan channel; the lazy
    /// Select is enumerated once by AddRange.
    /// </summary>
    public DeviceInfo GetFanAdditionalDataProperties()
    {
      var speedSwitchProperties = this._namesGenerator.FanChannels.Select(
        (ch) => { return this.CreateReadFanProperty(ch, 0x06, FanStatusSwitchOrOnOff); });

      var properties = new List<DeviceInfoProperty>();
      properties.AddRange(speedSwitchProperties);

      return new DeviceInfo { Properties = properties.ToArray() };
    }

    /// <summary>
    /// Creates one binary-input data property for each entry in BinaryInputChannels.
    /// </summary>
    public DeviceInfo GetBinaryInputsDataProperties()
    {
      return new DeviceInfo
        {
          Properties = this._namesGenerator.BinaryInputChannels.Select(this.CreateBinaryInputReadDataProperty).ToArray()
        };
    }
    
  }
}
