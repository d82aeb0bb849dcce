using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Xml.Serialization;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;

namespace lanleLor.Base
{
  [XmlRoot]
  public class SimulatedDevice
  {
    /// <summary>
    /// Only Initialize assigns this field; the four-argument constructor leaves it null.
    /// </summary>
    private DeviceInfo _deviceInfo;
    /// <summary>
    /// Holds one ExpandoObject per channel. Each is used as an IDictionary&lt;string, object&gt;
    /// keyed by property name.
    /// </summary>
    private ExpandoObject[] _channelsData;
    /// <summary>
    /// Stores the properties that are not tied to a channel. Values are an int, a byte[], a
    /// List&lt;byte[]&gt; or the raw string.
    /// </summary>
    private ExpandoObject _commonData;
    private IBranding _branding;
    private IExtension _extension;
    /// <summary>
    /// Names written since the defaults were applied; Reset drops them.
    /// </summary>
    private readonly HashSet<string> _writtenProperties = new HashSet<string>();
    public string ProductRange { get; set; }

    [XmlArray("CommonDefaultValues")]
    [XmlArrayItem("Property")]
    public List<PropertyValue> CommonDefaultValues { get; set; }

    [XmlArray("AllChannelsDefaultValues")]
    [XmlArrayItem("Property")]
    public List<PropertyValue> AllChannelsDefaultValues { get; set; }

    [XmlArray("SpecificChannelDefaultValues")]
    [XmlArrayItem("Channel")]
    public List<ChannelDefaultValues> SpecificChannelDefaultValues { get; set; }
    /// <summary>
    /// Keyed by alias. An entry here takes precedence over any common or channel value with the
    /// same name in both Read overloads.
    /// </summary>
    private readonly Dictionary<string, byte[]> _simulatedProperties = new Dictionary<string, byte[]>();
    private readonly Dictionary<string, Func<byte[], byte[]>> _functionProperties = new Dictionary<string, Func<byte[], byte[]>>();
    private readonly Dictionary<string, byte[]> _functionAnswers = new Dictionary<string, byte[]>();
    /// <summary>
    /// Values written to an object's property at a start index (on a channel), keyed by
    /// WrittenAddress: a later read of the same place answers them, whatever name the read goes by
    /// (a builder names its write by the property, its read by the operation).
    /// </summary>
    private readonly Dictionary<string, object> _writtenValues = new Dictionary<string, object>();
    public SimulatedDevice()
    {
    }
    /// <summary>
    /// Seeds the common data with fixed values plus the device type widened to int, and creates
    /// numberOfChannels empty channel stores. Unlike Initialize, it does not apply any XML
    /// defaults.
    /// </summary>
    public SimulatedDevice(IBranding branding, int numberOfChannels, ushort deviceType, IExtension extension)
    {
      _branding = branding;
      _extension = extension;
      _commonData = new ExpandoObject();
      dynamic commonDataDynamic = _commonData;
      commonDataDynamic.Manufacturer = 2;
      commonDataDynamic.Application = 0;
      commonDataDynamic.ApplicationVersion = 0;
      commonDataDynamic.TypeDesignation = (int)deviceType;
      _channelsData = Enumerable.Range(0, numberOfChannels).Select(ch => new ExpandoObject()).ToArray();
      Address = extension.GetProductLine(branding.CurrentBranding);
      ProductRange = extension.GetProductRange(branding.CurrentBranding);
    }

    public string Address { get; set; }
    public DeviceInfo DeviceInfo
    {
      get {
        return _deviceInfo;
      } 
      set {
        _deviceInfo = value;
      }
    }
    public void Initialize(DeviceInfo deviceInfo, IBranding branding, IExtension extension)
    {
      Address = extension.GetProductLine(branding.CurrentBranding);
      _branding = branding;
      _extension = extension;
      _deviceInfo = deviceInfo;
      _writtenProperties.Clear();
      // The channel count comes from the device info, not from the XML lists. A
      // SpecificChannelDefaultValues entry whose ChannelNumber is outside
      // 0..NumberOfInputChannels-1 throws IndexOutOfRangeException, which is not caught.
      _channelsData = new ExpandoObject[_deviceInfo.NumberOfInputChannels];
      for (var i = 0; i < _channelsData.Length; i++)
      {
        _channelsData[i] = new ExpandoObject();
      }
      _commonData = new ExpandoObject();
      var dict = _commonData as IDictionary<string, object>;
      if (CommonDefaultValues != null)
      {
        foreach (var propertyValue in CommonDefaultValues)
        {
          // A plain integer such as "5" or "300" is stored as an int. Anything else goes to the
          // byte-array parser, so "1 2" becomes a two-byte array.
          if (int.TryParse(propertyValue.Value, out var intValue))
          {
            dict[propertyValue.Name] = intValue;
          }
          else
          {
            dict[propertyValue.Name] = ParseBytesArray(propertyValue);
          }
              
        }
      }
    
      if (AllChannelsDefaultValues != null)
      {
        foreach (var propertyValue in AllChannelsDefaultValues)
        {
          foreach (IDictionary<string, object> channelData in _channelsData)
          {
            try
            {
              // If the value is not an integer, int.Parse throws and the property is stored as an
              // empty string rather than skipped. This loop runs before the specific-channel loop,
              // so a channel-specific value with the same name overwrites it.
              channelData[propertyValue.Name] = int.Parse(propertyValue.Value);
            }
            catch (Exception)
            {
              channelData[propertyValue.Name] = string.Empty;
            }
          }
        }
      }

      if (SpecificChannelDefaultValues != null)
      {
        foreach (var channelDefaultValues in SpecificChannelDefaultValues)
        {
          IDictionary<string, object> dictionary = _channelsData[channelDefaultValues.ChannelNumber];
          foreach (var channelDefaultValue in channelDefaultValues.DefaultValues)
          {
            try
            {
              dictionary[channelDefaultValue.Name] = int.Parse(channelDefaultValue.Value);
            }
            catch (Exception)
            {
              dictionary[channelDefaultValue.Name] = string.Empty;
            }
          }
        }
      }
    }

    /// <summary>
    /// Splits on commas. "12 34" yields byte[]{12,34}. "abc" yields the string "abc" itself. "1 2,3
    /// 4" yields a list holding {1,2} and {3,4}, and any segment that fails to parse becomes a null
    /// element in that list.
    /// </summary>
    private object ParseBytesArray(PropertyValue value)
    {
      var arrayValues = value.Value.Split(',');
      if (arrayValues.Length == 1)
      {
        var bytes = ParseBytesArray(value.Value);
        if (bytes == null)
        {
          return value.Value; //string value
        }
        return bytes;
      }

      return arrayValues.Select(ParseBytesArray).ToList();

    }
    /// <summary>
    /// Parses space-separated decimal bytes. One bad token, such as "256" or "x", discards the
    /// whole result and returns null, as do double spaces, because they produce empty tokens.
    /// </summary>
    internal byte[] ParseBytesArray(string value)
    {
      value = value.Trim();
      var bytes = value.Split(' ');
      if (bytes.Length != 0)
      {
        var byteList = new List<byte>();
        foreach (var element in bytes)
        {
          if (byte.TryParse(element, out var byteValue))
          {
            byteList.Add(byteValue);
          }
          else
          {
            byteList.Clear();
            break;
          }
        }
        if (byteList.Any())
        {
          return byteList.ToArray();
        }
      }
      return null;
    }

    /// <summary>
    /// The device's programming mode (its programming LED), read by the device access.
    /// </summary>
    [XmlIgnore]
    public bool ProgrammingMode { get; private set; }

    public void EnableProgrammingMode()
    {
      ProgrammingMode = true;
    }

    public void DisableProgrammingMode()
    {
      ProgrammingMode = false;
    }

    public void ToggleProgrammingMode()
    {
      ProgrammingMode = !ProgrammingMode;
    }

    /// <summary>
    /// Restores the XML defaults: values written since are dropped and programming mode is left.
    /// Without device info (the four-argument constructor) only the written values are dropped.
    /// </summary>
    public void Reset()
    {
      ProgrammingMode = false;
      lock (_writtenValues)
        _writtenValues.Clear();
      if (_deviceInfo != null)
      {
        Initialize(_deviceInfo, _branding, _extension);
        return;
      }
      foreach (var store in new[] { _commonData }.Concat(_channelsData).Cast<IDictionary<string, object>>())
      {
        lock (store)
        {
          foreach (var name in _writtenProperties)
            store.Remove(name);
        }
      }
      _writtenProperties.Clear();
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the alias is already registered.
    /// </summary>
    public void RegisterSimulatedProperty(string alias, byte[] value)
    {
      _simulatedProperties.Add(alias, value);
    }

    /// <summary>
    /// A function property ("Obj{object id}.Prop{property id}"): a call written to it is answered
    /// by answer, and the answer is what a later Read of a property with the same object and
    /// property id returns (the answer is read under the operation's name).
    /// </summary>
    public void RegisterFunctionProperty(string name, Func<byte[], byte[]> answer)
    {
      _functionProperties[name] = answer;
    }

    private static string FunctionPropertyName(DeviceInfoProperty deviceInfoProperty)
    {
      return $"Obj{deviceInfoProperty.ObjectId}.Prop{deviceInfoProperty.PropertyId}";
    }

    /// <summary>
    /// Returns a List&lt;object&gt; with one value per channel that has the property. Channels
    /// lacking it are skipped, so positions in the list need not match channel numbers.
    /// </summary>
    public object ReadFromAllChannels(DeviceInfoProperty deviceInfoProperty)
    {
      var values = new List<object>();
      foreach (var channelDict in _channelsData)
      {
        var dict = (IDictionary<string, object>)channelDict;
        // Each read locks the channel's own dictionary, so only readers that lock the same object
        // are serialized.
        lock (dict)
        {
          if (dict.TryGetValue(deviceInfoProperty.Name, out var value))
          {
            values.Add(value);
          }
        }
      }
      return values;
    }


    private static string WrittenAddress(DeviceInfoProperty deviceInfoProperty, byte channel)
    {
      return $"{FunctionPropertyName(deviceInfoProperty)}.Index{deviceInfoProperty.Index}.Ch{channel}";
    }

    public object Read(DeviceInfoProperty deviceInfoProperty, byte channel)
    {
      lock (_writtenValues)
      {
        if (_writtenValues.TryGetValue(WrittenAddress(deviceInfoProperty, channel), out var written))
          return written;
      }
      if (_simulatedProperties.TryGetValue(deviceInfoProperty.Name, out var bytes))
        return bytes;
      if (_functionAnswers.TryGetValue(FunctionPropertyName(deviceInfoProperty), out var functionAnswer))
        return functionAnswer;
      var dict = GetDataSource(deviceInfoProperty, channel);
      lock (dict)
      {
        if (dict.TryGetValue(deviceInfoProperty.Name, out var value))
          return value;

        return null;
      }
    }

    /// <summary>
    /// Only the simulated properties and the common data are consulted, never a channel. An unknown
    /// alias returns null.
    /// </summary>
    public object Read(string alias)
    {
      if (_simulatedProperties.TryGetValue(alias, out var bytes))
        return bytes;
      var dict = (_commonData as IDictionary<string, object>);
      dict.TryGetValue(alias, out var value);
      return value;
    }

    /// <summary>
    /// A null ChannelsAware or "NoChannels" selects the common store. Otherwise a channel number
    /// past the end falls back to channel 0; for example, channel 7 on a four-channel device reads
    /// channel 0.
    /// </summary>
    private IDictionary<string, object> GetDataSource(DeviceInfoProperty deviceInfoProperty, byte channel)
    {
      if (deviceInfoProperty.ChannelsAware == null || deviceInfoProperty.ChannelsAware == "NoChannels")
        return _commonData as IDictionary<string, object>;
      if (channel < _channelsData.Length)
        return _channelsData[channel] as IDictionary<string, object>;
      return _channelsData[0] as IDictionary<string, object>;
    }

    /// <summary>
    /// Stores the value where Read looks for it, so a later Read returns it: under its name and,
    /// for a write of data (WriteOnly: no answer is read after it), at its object, property, start
    /// index and channel; a request, which its answer follows, leaves that place to the answer. A
    /// value registered under the same name is replaced as well.
    /// </summary>
    public void Write(DeviceInfoProperty deviceInfoProperty, byte channel, object value)
    {
      if (_functionProperties.TryGetValue(FunctionPropertyName(deviceInfoProperty), out var answer) && value is byte[] request)
      {
        value = answer(request);
        _functionAnswers[FunctionPropertyName(deviceInfoProperty)] = (byte[])value;
      }
      else if (deviceInfoProperty.PropertyId != 0)
      {
        lock (_writtenValues)
        {
          if (deviceInfoProperty.WriteOnly)
            _writtenValues[WrittenAddress(deviceInfoProperty, channel)] = value;
          else
            _writtenValues.Remove(WrittenAddress(deviceInfoProperty, channel));
        }
      }
      if (_simulatedProperties.ContainsKey(deviceInfoProperty.Name) && value is byte[] bytes)
        _simulatedProperties[deviceInfoProperty.Name] = bytes;
      var dict = GetDataSource(deviceInfoProperty, channel);
      lock (dict)
      {
        dict[deviceInfoProperty.Name] = value;
      }
      _writtenProperties.Add(deviceInfoProperty.Name);
    }

    public void GetCommonData(IDictionary<string, object> data)
    {
      _commonData.ToList().ForEach(i => AddToDictionary(data, i));
    }

    /// <summary>
    /// Copies nothing unless the caller supplies exactly one dictionary per channel. Each element
    /// of data must be an IDictionary&lt;string, object&gt;, and existing keys are overwritten.
    /// </summary>
    public void GetChannelsData(List<object> data)
    {
      if (data.Count != _channelsData.Length)
        return;
      Enumerable.Range(0, _channelsData.Length).ToList().ForEach(i =>
        _channelsData[i].ToList().ForEach(e =>
        {
          var channelData = (IDictionary<string, object>)data[i];
          AddToDictionary(channelData, e);
        }));
    }

    private void AddToDictionary(IDictionary<string, object> data, KeyValuePair<string, object> keyValuePair)
    {
      if (data.ContainsKey(keyValuePair.Key))
      {
        data[keyValuePair.Key] = keyValuePair.Value;
      }
      else
      {
        data.Add(keyValuePair.Key, keyValuePair.Value);
      }
    }
  }
}
