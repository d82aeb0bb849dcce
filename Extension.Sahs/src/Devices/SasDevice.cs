/*
 * Holds the state and default channel layout for switch actuator devices and drives their setup.
 * Initialize clears the parameter session, loads a description for the stored range and output
 * count, resolves channels, inputs and outputs, then counts usable outputs. Subclasses override
 * the virtual channel-index methods, and the connect-time requests and output counting call them
 * virtually. OnDisconnect zeroes the output count that both Initialize and GetAvailableOutputs
 * depend on.
 */
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Model;
using Extension.Elvotix.ViewModels;
using Extension.Elvotix.Xml.Interfaces;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Model.Handle;

namespace Extension.Elvotix.Devices
{
    public class SasDevice : Device
    {
        protected readonly IOperationCreator _operationCreator;
        private readonly ISahParameterServices _parameterServices;
        private readonly IMenuItemsManager _menuItemsManager;
        private readonly IHelpDisplayer _helpDisplayer;
        /// <summary>
        /// The menu is built once in the constructor, so AddRevokeMenu and RemoveRevokeMenu work on
        /// the same instance.
        /// </summary>
        private readonly RevokeMenu _revokeMenu;

        /// <summary>
        /// Subclass constructors set these flags after this instance exists. DisplayHelp chooses
        /// its pages from them.
        /// </summary>
        public DeviceCapabilities Capabilities { get; private set; } = new DeviceCapabilities();

        public IDeviceDescriptionProvider DeviceDescriptionProvider { get; }
        protected IDependencyResolver DependencyResolver { get; }

        public ISahDependencyChecker DependencyChecker { get; }

        public byte NumberOfOutputs { get; private set; }

        public byte NumberOfAvailableOutputs { get; private set; }

        public byte RatedCurrent { get; }

        public ushort DeviceType { get; }

        public string DeviceRange { get; }

        protected internal IEnumerable<byte> ApplicationMemory { get; set; }

        protected SasDevice(ICommunicationController communicationController, ushort deviceType, byte numberOfOutputs, byte ratedCurrent,
            string deviceRange, IDeviceDescriptionProvider descriptionProvider, IDependencyResolver dependencyResolver,
            IOperationCreator operationCreator, ISahDependencyChecker dependencyChecker, ISahParameterServices parameterService,
            IMenuItemsManager menuItemsManager, IMessageBoxService messageBoxService, IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator)
            : base(communicationController)
        {
            NumberOfOutputs = numberOfOutputs;
            RatedCurrent = ratedCurrent;
            DeviceType = deviceType;
            DeviceRange = deviceRange;
            DeviceDescriptionProvider = descriptionProvider;
            DependencyResolver = dependencyResolver;
            _operationCreator = operationCreator;
            DependencyChecker = dependencyChecker;
            _parameterServices = parameterService;
            _menuItemsManager = menuItemsManager;
            _helpDisplayer = helpDisplayer;
            _revokeMenu = new RevokeMenu(new RevokeMenuContentViewModel(parameterService, messageBoxService, eventAggregator));
        }

        /// <summary>
        /// Collects the parameter reads to send after connecting. It adds one batch per channel
        /// whose function id matches the switch channel handle, then logic, switching template,
        /// security and device parameters. The template and security indexes come from virtual
        /// methods, so subclass layouts apply here too.
        /// </summary>
        public virtual IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var operations = new List<IOperationRequest>();
            // Function?.Id lets channels with no selected function drop out of the filter instead
            // of throwing.
            foreach (var channel in DeviceDescriptionProvider.DeviceDescription.Channels.Where(x => x.Function?.Id == Extension.Elvotix.Utils.HexUtils.ConvertToHexString(FunctionHandle.FID_SAHSWITCH_CHANNEL)))
            {
                var channelIndex = Convert.ToUInt16(channel.Index, 16);
                operations.AddRange(_parameterServices.GetService<ISwitchingService>().GetAllSwitchingParametersOperation(channelIndex));
            }

            operations.AddRange(_parameterServices.GetService<ISahLogicService>().GetAllNecessarySahLogicParametersOperation());
            operations.AddRange(_parameterServices.GetService<ISwitchingTemplateService>().GetAllSwitchingTemplateParametersOperation(GetSwitchingTemplateChannelIndex()));
            operations.AddRange(_parameterServices.GetService<ISecurityService>().GetAllSecurityParametersOperation(GetSecuritySettingsChannelIndex()));
            operations.AddRange(_parameterServices.GetService<ISahDeviceService>().GetAllSahDeviceOperation());

            return operations;
        }

        internal void OnDisconnect()
        {
            // After this, GetAvailableOutputs yields nothing, and Initialize asks for a
            // description with 0 outputs.
            NumberOfOutputs = 0;
        }

        /// <summary>
        /// Resolves the dependencies for <see cref="DeviceDescription"/>
        /// Resolves all available outputs for the current device
        /// </summary>
        internal void Initialize()
        {
            // The session is stopped, then ClearCyclicalTelegrams resets it and clears the
            // communication controller. All of this happens before the new description is
            // requested.
            _parameterServices.StopSession();
            ClearCyclicalTelegrams();
            // The description is selected by DeviceRange and NumberOfOutputs at version 1.0 from
            // resources in this assembly.
            var deviceDescription = DeviceDescriptionProvider.GetDeviceDescription(DeviceRange, NumberOfOutputs, new Version("1.0"), DescriptionSource.ProvidedWithTool, "Extension.Sahs.Description.Xml.Files", "Extension.Sahs.Description.Xml.Files.DeviceDefinitions", System.Reflection.Assembly.GetExecutingAssembly());

            // Channels are resolved first. Inputs and outputs are then resolved per function of
            // the same description.
            ResolveChannels(deviceDescription);
            ResolveInputs(deviceDescription);
            ResolveOutputs(deviceDescription);

            NumberOfAvailableOutputs = (byte)GetAvailableOutputs().Count();
        }

        /// <summary>
        /// Walks the channels in blocks. It reads the selected functions for the channel at index,
        /// then assigns them one by one to that channel and the ones after it, advancing index once
        /// per function. Example with 5 channels: if the read at channel 0 returns 3 functions,
        /// channels 0, 1 and 2 get them, and the next read is for channel 3.
        /// </summary>
        public virtual void ResolveChannels(DeviceDescription deviceDescription)
        {
            var index = 0;
            while (index + 1 <= deviceDescription.Channels.Count)
            {
                var channel = deviceDescription.Channels[index];
                var response = _operationCreator.CreateReadSelectedFunction(Convert.ToUInt16(channel.Index, 16));
                var startIndex = index;
                foreach (var selectedFunction in response.SelectedFunctions)
                {
                    // This stops when the response lists more functions than channels remain, so
                    // the list index never runs past the end.
                    if (index >= deviceDescription.Channels.Count) break;
                    var resolvedChannel = deviceDescription.Channels[index];
                    // The id is formatted as 0x followed by four upper-case hex digits, so id 5
                    // becomes "0x0005".
                    DependencyResolver.ResolveChannel(deviceDescription, resolvedChannel, string.Format("0x{0:X4}", selectedFunction.Id));
                    index++;
                }
                // An empty response leaves index unchanged; stepping by one keeps the loop from
                // repeating the same read forever.
                if (index == startIndex) index++;
            }
        }

        private void ResolveInputs(DeviceDescription deviceDescription)
        {
            foreach (var function in deviceDescription.Functions)
            {
                foreach (var input in function.Inputs)
                {
                    DependencyResolver.ResolveInput(deviceDescription, function, input);
                };
            }
        }

        private void ResolveOutputs(DeviceDescription deviceDescription)
        {
            foreach (var function in deviceDescription.Functions)
            {
                foreach (var output in function.Outputs)
                {
                    DependencyResolver.ResolveOutput(deviceDescription, function, output);
                };
            }
        }

        /// <summary>
        /// In the base layout, output n uses channel 28 + n, so output 0 is channel 28 at list
        /// position 27.
        /// </summary>
        public virtual ushort GetSwitchShutterChannelIndex(byte output)
        {
            return (ushort)(28 + output);
        }

        public virtual ushort GetSwitchingTemplateChannelIndex()
        {
            return 27;
        }

        public virtual ushort GetSecuritySettingsChannelIndex()
        {
            return 2;
        }

        /// <summary>
        /// The logic channel is 3 + n. Subclasses shift this and the fixed template (27) and
        /// security (2) indexes to their own layout.
        /// </summary>
        public virtual ushort GetSahLogicChannelIndex(byte output)
        {
            return (ushort)(3 + output);
        }

        public virtual ushort GetEnergyMeasurementChannelIndex(byte output)
        {
            // Calling this on a device that does not override it throws NotSupportedException.
            throw new NotSupportedException();
        }


        /// <summary>
        /// The argument is an output number, turned into a channel by GetSwitchShutterChannelIndex.
        /// Here any selected function means Switching and no function means Deactivated;
        /// shutter-capable subclasses distinguish by id.
        /// </summary>
        public virtual OutputConfiguration GetOutputConfiguration(byte channelIndex)
        {
            var channel = DeviceDescriptionProvider.DeviceDescription.Channels[GetSwitchShutterChannelIndex(channelIndex) - 1];

            if (channel.Function == null) return OutputConfiguration.Deactivated;

            return OutputConfiguration.Switching;
        }

        /// <summary>
        /// Lazily yields usable output numbers from 0 to NumberOfOutputs − 1, and Deactivated
        /// outputs are still yielded. A Shutter output is yielded and the output after it is
        /// skipped. Example with 4 outputs, output 0 Shutter: yields 0, 2, 3, giving a count of 3.
        /// </summary>
        internal IEnumerable<byte> GetAvailableOutputs()
        {
            byte channelId = 0;
            while (channelId < NumberOfOutputs)
            {
                var configuration = GetOutputConfiguration(channelId);
                if (configuration == OutputConfiguration.Shutter)
                {
                    // The post-increment yields the current number, then the extra increment skips
                    // the next output. If that passes NumberOfOutputs, the loop ends.
                    yield return channelId++;
                    channelId++;
                    continue;
                }
                yield return channelId++;
            }
        }


        public void ClearCyclicalTelegrams()
        {
            _parameterServices.ResetSession();
            CommunicationController.Clear(false);
        }

        public void AddRevokeMenu()
        {
            _menuItemsManager.Add(_revokeMenu);
        }

        public void RemoveRevokeMenu()
        {
            _menuItemsManager.Remove(_revokeMenu);
        }

        /// <summary>
        /// DeviceStatusDetails, ETS and LogicThreshold are shown for every device. Shutter devices
        /// then get the combined pages, energy devices the professional pages, and devices with
        /// neither flag the plain pages. A page not handled by an applicable group shows nothing.
        /// </summary>
        public void DisplayHelp(HelpPage helpPage)
        {
            switch (helpPage)
            {
                case HelpPage.DeviceStatusDetails:
                    _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_Device_Status_Details_{0}.mhtml"));
                    break;
                case HelpPage.ETS:
                    _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_Device_ETS_{0}.mhtml"));
                    break;
                case HelpPage.LogicThreshold:
                    _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_Logic_Threshold_{0}.mhtml"));
                    break;
            }

            if(Capabilities.HasShutterFunction)
            {
                switch (helpPage)
                {
                    case HelpPage.DeviceStatus:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_Combi_Device_Status_{0}.mhtml"));
                        break;
                    case HelpPage.General:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_Combi_General_{0}.mhtml"));
                        break;
                    case HelpPage.ShutterActuator:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_Combi_Shutter_Actuator_{0}.mhtml"));
                        break;
                    case HelpPage.SwitchActuator:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_Combi_Switch_Actuator_{0}.mhtml"));
                        break;
                }
            }
            if(Capabilities.HasEnergyFunction)
            {
                switch (helpPage)
                {
                    case HelpPage.General:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_SASProfessional_General_{0}.mhtml"));
                        break;
                    case HelpPage.Energy:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_SASProfessional_Energy_Function_{0}.mhtml"));
                        break;
                    case HelpPage.DeviceStatus:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_SASProfessional_Device_Status_{0}.mhtml"));
                        break;
                    case HelpPage.SwitchActuator:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_SASProfessional_Switch_Actuator_{0}.mhtml"));
                        break;
                }
            }

            if(!Capabilities.HasShutterFunction && !Capabilities.HasEnergyFunction)
            {
                switch (helpPage)
                {
                    case HelpPage.DeviceStatus:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_SASProfessional_Device_Status_{0}.mhtml"));
                        break;
                    case HelpPage.General:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_SAS_General_{0}.mhtml"));            
                        break;
                    case HelpPage.SwitchActuator:
                        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Sahs.Help.NGSUserHelpTexts_SAS_Switch_Actuator_{0}.mhtml"));                        
                        break;
                }
            }
        }
  }
}
