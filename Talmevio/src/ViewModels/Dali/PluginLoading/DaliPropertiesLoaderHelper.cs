/*
 * Builds the read steps for a lighting controller and the localized captions shown while each step
 * runs. Operations is the shared list of outstanding steps, which the progress view model
 * consumes. The constructor prepares the output caption and the group-related property names from
 * the device's group count. GetCaptions maps each property name, per output and per group, to its
 * text. The Get…Operations methods turn generated property names into ReadPropertyDescription
 * entries and look up each caption. ExecuteReadConfigOperations hands generated properties to the
 * communication controller, and SetDimmingMode adds a step and sends the dimming command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI;
using Extension.DALI.Communication;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.Operations;
using lanleLor.Talmevio.Communication;
using lanleLor.Utils;

namespace lanleLor.Talmevio.ViewModels.Dali.PluginLoading
{
  public class DaliPropertiesLoaderHelper
  {
    private readonly DaliCommandsManager _commandsManager;
    private readonly LightDeviceDescription _description;
    private Dictionary<string, string> _captions;
    private readonly List<string> _slavesInGroup;
    private readonly List<string> _groupNames;
    private readonly string _outputCaption;

    public int NumberOfOperationsToExecutedOnConnection 
    {
      get
      {
        // Returns a fixed 20 for a new-generation device. Otherwise it returns the current list
        // size, which shrinks as the progress view model removes finished steps.
        return _description.IsDaliNewGeneration ? 20 : Operations.Count;
      }
    }
     
    /// <summary>
    /// Shared and mutable: the progress view model removes entries by PropertyName as each one is
    /// reported, so whatever remains here is still outstanding.
    /// </summary>
    internal List<ReadPropertyDescription> Operations { get; set; }

    private readonly ICommunicationController _communicationController;

    public DaliPropertiesLoaderHelper(DaliCommandsManager commandsManager, LightDeviceDescription description, ICommunicationController communicationController)
    {
      _communicationController = communicationController;
      _commandsManager = commandsManager;
      _description = description;
      Operations = new List<ReadPropertyDescription>();
      // Localized prefix that SetCaption puts in front of each per-output caption.
      _outputCaption = (string)LocalizableStrings.Messages["Output"];
      var numberOfGroups = description.NumberOfGroups;
      // Property names derived from the group count. GetOutputAOperations reads the
      // slaves-in-group names and GetChannelUnawareOperations reads the group names.
      _slavesInGroup = DlrsConsts.GetSlavesInGroup(numberOfGroups);
      _groupNames = DlrsConsts.GetGroupNames(numberOfGroups);
    }

    public void Execute()
    {
    }

    /// <summary>
    /// Returns a new description and leaves the input unchanged, keeping PropertyName and
    /// IsChannelaware. Example: symbol "A" with caption "Failures" gives the localized Output word,
    /// then " A: Failures".
    /// </summary>
    private ReadPropertyDescription SetCaption(ReadPropertyDescription description, string outputSymbol)
    {
      return new ReadPropertyDescription(description.PropertyName, description.IsChannelaware)
        {
          Caption = string.Format("{0} {1}: {2}", _outputCaption, outputSymbol, description.Caption)
        };
    }

    /// <summary>
    /// Keys are the property names that read steps carry, and values are the localized captions;
    /// several keys share one caption. Dictionary.Add throws on a duplicate key, so every generated
    /// name must be unique.
    /// </summary>
    private static Dictionary<string, string> GetCaptions(LightDeviceDescription lightDeviceDescription)
    {
      var resources = LocalizableStrings.Messages;
      var dictionary = new Dictionary<string, string>
        {
          {"SlaveCompare", (string) resources["LoadingBallastMonitorStates"]},
          {"SlaveFailures", (string) resources["LoadingBallastFailures"]},
          {"LampFailures", (string) resources["LoadingBallastLampFailures"]},
          {"UsedAddress", (string) resources["LoadingBallastPresence"]},
          {"SlaveConflict", (string) resources["LoadingBallastConflicts"]},
          {"SlaveOnOff", (string) resources["LoadingBallastOnOffStates"]},
          {"AutomaticAddressing", (string) resources["LoadingAssignToLastGroupMode"]},
          {"KNXGroupConfig0", (string) resources["LoadingKNXGroupConfig"]},
          {"KNXGroupConfig8", (string) resources["LoadingKNXGroupConfig"]},
          {"KNXGroupLevel0", (string) resources["LoadingKNXGroupLevel"]},
          {"KNXGroupLevel8", (string) resources["LoadingKNXGroupLevel"]},
          {"KNXGroupStatus0", (string) resources["LoadingKNXGroupStatus"]},
          {"KNXGroupStatus8", (string) resources["LoadingKNXGroupStatus"]},
          {"ReadMemory", (string) resources["DaliFirmware"]},
          {"DeviceConfiguration", (string) resources["LoadingDeviceConfiguration"]},
          {"CurrentFunction", (string) resources["LoadingDeviceConfiguration"]},
          {"EcuVersion", (string) resources["EcuVersion"]}
        };
      var groupMembershipCaption = (string) resources["LoadingGroupMemberships"];
      var groupNameCaption = (string)resources["LoadingGroupNames"];
      // Always 16 indexes, whatever the device's group count. The two group captions are format
      // strings that take the index.
      foreach (var idx in Enumerable.Range(0, 16))
      {
        dictionary.Add(string.Format("SlavesInGroup{0}", idx), string.Format(groupMembershipCaption, idx));
        dictionary.Add(string.Format("G{0}Name", idx), string.Format(groupNameCaption, idx));
        // This caption is built from a literal English text, not from the resources.
        dictionary.Add(string.Format("EmergencyCapabilities{0}", idx), string.Format("Emergency capability {0}", idx));
      }
      for (int output = 0; output < lightDeviceDescription.DaliParams.NumberOfOutputs; output++)
      {
        // Ten windows of seven addresses each. Example: idx 0 gives key offset 0 and label
        // "[1-8]", and idx 9 gives offset 63 with end clamped by Math.Min to 64, so the label is
        // "[64-64]".
        for (int idx = 0; idx < 10; idx++)
        {
          int start = idx * 7 + 1;
          var end = Math.Min(idx*7 + 8, 64);
          var bits = String.Format("[{0}-{1}]", start, end);
          dictionary.Add(Extension.DALI.Communication.ExtensionMethods.CreatePropertyName(Command.UseAddress, (byte)output, (byte)(idx * 7), GroupOrDevice.Device),
                         String.Format(resources["ReadingSlaveConfiguration"].ToString(), bits, output));
        }

        dictionary.Add(Extension.DALI.Communication.ExtensionMethods.CreatePropertyName(Command.IsEcgValidProperty, (byte)output),
                       String.Format(resources["ReadingEnabledConverters"].ToString(), output));
        // Three group-configuration reads per output, at offsets 0, 7 and 14, each with a fixed
        // range label.
        dictionary.Add(Extension.DALI.Communication.ExtensionMethods.CreatePropertyName(Command.UseAddress, (byte)output, (byte)0, GroupOrDevice.Group),
                       String.Format(resources["ReadingGroupsConfiguration"].ToString(), "[1-7]", output));
        dictionary.Add(Extension.DALI.Communication.ExtensionMethods.CreatePropertyName(Command.UseAddress, (byte)output, (byte)7, GroupOrDevice.Group),
                       String.Format(resources["ReadingGroupsConfiguration"].ToString(), "[8-14]", output));
        dictionary.Add(Extension.DALI.Communication.ExtensionMethods.CreatePropertyName(Command.UseAddress, (byte)output, (byte)14, GroupOrDevice.Group),
                       String.Format(resources["ReadingGroupsConfiguration"].ToString(), "[15-16]", output));
        dictionary.Add(Extension.DALI.Communication.ExtensionMethods.CreatePropertyName(Command.UsedAddrAvailability, (byte)output),
                       String.Format(resources["ReadingUsedAddresses"].ToString(), output));

        dictionary.Add(Extension.DALI.Communication.ExtensionMethods.CreatePropertyName(Command.RequestEmergencyCapabilities, (byte)output),
                       String.Format(resources["EmergencyCapable"].ToString(), output));


        dictionary.Add(Extension.DALI.Communication.ExtensionMethods.CreatePropertyName(Command.UnknownReadProperty, (byte)output),
         String.Format(resources["EnabledSlaves"].ToString(), output));


        // One membership caption for each output and group, with the key built by hand. Example:
        // output 1, group 3 gives "Ch1G3Devices". GetGroupMembershipOperations looks captions up
        // by the generator's property names, so those names must equal these keys.
        for (int group = 0; group < lightDeviceDescription.NumberOfGroups; group++)
        {
          dictionary.Add(string.Format("Ch{0}G{1}Devices",
              output, group),
            String.Format(resources["ReadingGroupMembership"].ToString(), group, output));
        }
      }
      return dictionary;
    }

    /// <summary>
    /// The provider is called for every output from 0 to NumberOfOutputs-1, and all resulting
    /// properties are wrapped in OperationRequest and passed in one scheduling call. The query is
    /// lazy, so the provider runs only when the controller enumerates it.
    /// </summary>
    private void ExecuteReadConfigOperations(Func<PropertiesGenerator, byte, IEnumerable<DeviceInfoProperty>> propertiesProvider)
    {
      var propertiesGenerator = new PropertiesGenerator(_description);
      var operations = Enumerable.Range(0, _description.DaliParams.NumberOfOutputs).SelectMany(output => propertiesProvider(propertiesGenerator, (byte)output));
      _communicationController.ScheduleOperationForSingleExecution(operations.Select(prop => new OperationRequest(prop)), true);
    }

    /// <summary>
    /// Same pattern as the methods below: generate names for each output, wrap them as steps that
    /// are not channel-aware, and look up the caption. The indexer throws KeyNotFoundException for
    /// a name missing from the dictionary. The result is lazy, so the lookup happens only on
    /// enumeration.
    /// </summary>
    public IEnumerable<ReadPropertyDescription> GetGroupConfigurationOperations(IDictionary<string, string> captions)
    {
      var generator = new PropertiesGenerator(_description);
      return Enumerable.Range(0, _description.DaliParams.NumberOfOutputs).SelectMany(output => generator.CreateReadAllGroupsConfigPropertiesNames((byte)output)).Select(s =>
        new ReadPropertyDescription(s, false) { Caption = captions[s] });
    }

    public IEnumerable<ReadPropertyDescription> GetUsedAddressesOperations(IDictionary<string, string> captions)
    {
      var generator = new PropertiesGenerator(_description);
      // Exactly one used-addresses step per output.
      return Enumerable.Range(0, _description.DaliParams.NumberOfOutputs).Select(output => generator.CreateReadUsedAddresses((byte)output).Name).Select(s =>
        new ReadPropertyDescription(s, false) { Caption = captions[s] });
    }

    public IEnumerable<ReadPropertyDescription> GetGroupMembershipOperations(IDictionary<string, string> captions)
    {
      var generator = new PropertiesGenerator(_description);
      // The group count is cast to byte for the generator, and group-membership properties are
      // produced for each output.
      return Enumerable.Range(0, _description.DaliParams.NumberOfOutputs).SelectMany(output => generator.CreateReadAllGroupMembershipProperties((byte)output, (byte) _description.NumberOfGroups)).Select(prop => prop.Name).Select(s =>
        new ReadPropertyDescription(s, false) { Caption = captions[s] });
    }

    public IEnumerable<ReadPropertyDescription> GetEmergencyCapableOperations(IDictionary<string, string> captions)
    {
      var generator = new PropertiesGenerator(_description);
      return Enumerable.Range(0, _description.DaliParams.NumberOfOutputs).Select(output => generator.CreateRequestEmergencyCapable((byte)output)).Select(prop => prop.Name).Select(s =>
        new ReadPropertyDescription(s, false) { Caption = captions[s] });
    }

    public IEnumerable<ReadPropertyDescription> GetChannelEnabledSlaves(IDictionary<string, string> captions)
    {
      var generator = new PropertiesGenerator(_description);
      return Enumerable.Range(0, _description.DaliParams.NumberOfOutputs).Select(output => generator.CreateReadEnabledSlavesOperation((byte)output)).Select(prop => prop.Name).Select(s =>
        new ReadPropertyDescription(s, false) { Caption = captions[s] });
    }

    /// <summary>
    /// Five channel-aware base reads. If the device is not DGS11, conflicts and slaves-in-group
    /// reads are added. AllView devices with new properties also get KNX group reads, and a second
    /// block at index 8 only when there are 16 groups.
    /// </summary>
    private List<ReadPropertyDescription> GetOutputAOperations(IDictionary<string, string> captions)
    {
      var operations = new List<ReadPropertyDescription>
      {
        new ReadPropertyDescription("SlaveCompare", true),
        new ReadPropertyDescription("SlaveFailures", true),
        new ReadPropertyDescription("LampFailures", true),
        new ReadPropertyDescription("UsedAddress", true),
        new ReadPropertyDescription("SlaveOnOff", true),
      };
      if (!_description.DaliParams.IsDgs11)
      {
        operations.Add(new ReadPropertyDescription("SlaveConflict", true));
        _slavesInGroup.ForEach(i => operations.Add(new ReadPropertyDescription(i, true)));
      }

      if (_description.HasAllView && _description.AllViewParams.SupportsNewProperties)
      {
        operations.Add(new ReadPropertyDescription("KNXGroupLevel0", true));
        operations.Add(new ReadPropertyDescription("KNXGroupConfig0", true));
        operations.Add(new ReadPropertyDescription("KNXGroupStatus0", true));
        if (_description.NumberOfGroups == 16)
        {
          operations.Add(new ReadPropertyDescription("KNXGroupLevel8", true));
          operations.Add(new ReadPropertyDescription("KNXGroupConfig8", true));
          operations.Add(new ReadPropertyDescription("KNXGroupStatus8", true));
        }
      }

      // Captions are assigned last, so every entry added above needs a key in the dictionary.
      operations.ForEach(i => i.Caption = captions[i.PropertyName]);
      return operations;
    }

    private List<ReadPropertyDescription> GetOutputBOperations(IDictionary<string, string> captions)
    {
      var operations = new List<ReadPropertyDescription>
      {
        new ReadPropertyDescription("SlaveCompare", true),
        new ReadPropertyDescription("SlaveFailures", true),
        new ReadPropertyDescription("LampFailures", true),
        new ReadPropertyDescription("UsedAddress", true),
        new ReadPropertyDescription("SlaveOnOff", true),
      };

      // Only the five base reads, with none of the extras that GetOutputAOperations adds.
      operations.ForEach(i => i.Caption = captions[i.PropertyName]);
      return operations;
    }

    private List<ReadPropertyDescription> GetEmergencyCapabilitiesOperations(IDictionary<string, string> captions)
    {
      var operations = new List<ReadPropertyDescription>();
      // Always 16 steps, indexes 0 to 15, matching the EmergencyCapabilities keys that GetCaptions
      // creates.
      for (int i = 0; i < 16; i++)
      {
        var op = new ReadPropertyDescription(string.Format("EmergencyCapabilities{0}", i), false);
        op.Caption = captions[op.PropertyName];
        operations.Add(op);
      }
      return operations;
    }

    /// <summary>
    /// Device-wide reads that are not tied to an output. Each one is added only when the device
    /// description reports the matching capability.
    /// </summary>
    private List<ReadPropertyDescription> GetChannelUnawareOperations(IDictionary<string, string> captions)
    {
      var operations = new List<ReadPropertyDescription>();

      if (_description.HasDALIFirmware)
      {
        operations.Add(new ReadPropertyDescription("ReadMemory", false));
      }

      if (_description.DaliParams.IsProperty219Supported)
      {
        operations.Add(new ReadPropertyDescription("AutomaticAddressing", false));
        operations.Add(new ReadPropertyDescription("DeviceConfiguration", false));
      }

      // Added only when the device has AllView without the new properties, the opposite of the KNX
      // block in GetOutputAOperations.
      if (_description.HasAllView && !_description.AllViewParams.SupportsNewProperties)
        operations.Add(new ReadPropertyDescription("CurrentFunction", false));

      // Group names are read only for devices that are not new-generation.
      if (!_description.IsDaliNewGeneration)
          _groupNames.ForEach(i => operations.Add(new ReadPropertyDescription(i, false)));

      operations.Add(new ReadPropertyDescription("EcuVersion", false));

      operations.ForEach(i => i.Caption = captions[i.PropertyName]);

      return operations;
    }

    /// <summary>
    /// Does nothing unless the device can set dimming mode. Otherwise it appends a step with its
    /// own caption, then sends the command right away with the device's fade time, dimming mode and
    /// flashing period.
    /// </summary>
    private void SetDimmingMode(List<ReadPropertyDescription> operations)
    {
      if (!_description.DaliParams.SetDimmingModeCapable)
        return;

      operations.Add(new ReadPropertyDescription("SetDimmingMode", false)
        {
          Caption = (string)LocalizableStrings.Messages["SettingDimmingMode"]
        });

      _commandsManager.SetDimmingMode(_description.DeviceSettings.FadeTime, _description.DeviceSettings.DimmingMode, _description.DeviceSettings.FlashingPeriod);


    }
  }
}
