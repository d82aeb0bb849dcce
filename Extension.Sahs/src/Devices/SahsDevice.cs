/*
 * Specializes SasDevice for devices that can drive shutters. It shifts the channel layout: switch
 * or shutter channels sit at 30 + output, the switching template at 28, security at 3 and logic at
 * 4 + output. It tells shutter outputs from switching outputs by the selected function id, and it
 * appends shutter parameter reads to the connect-time requests. The base class calls these methods
 * virtually, so its own request building and GetAvailableOutputs follow this layout.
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
    public abstract class SahsDevice : SasDevice
    {
        /// <summary>
        /// This holds the same parameter services instance given to the base, kept here because the
        /// base field is private.
        /// </summary>
        private readonly ISahParameterServices _parameterServices;


        protected SahsDevice(ICommunicationController communicationController, ushort deviceType, byte numberOfOutputs,
            byte ratedCurrent, string deviceRange, IDeviceDescriptionProvider deviceDescriptionProvider,
            IDependencyResolver dependencyResolver, IOperationCreator operationCreator, ISahDependencyChecker dependencyChecker,
            ISahParameterServices parameterServices, IMenuItemsManager menuItemsManager, IMessageBoxService messageBoxService,
            IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator) : base(communicationController, deviceType, numberOfOutputs,
            ratedCurrent, deviceRange, deviceDescriptionProvider, dependencyResolver, operationCreator, dependencyChecker,
            parameterServices, menuItemsManager, messageBoxService, helpDisplayer, eventAggregator)
        {
            _parameterServices = parameterServices;
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            // The base list comes first: switching channels, logic, the switching template on
            // channel 28, security on channel 3 and device parameters. Shutter reads are appended
            // after them.
            var operations = base.GetOperationRequestsToBeExecutedAfterConnecting().ToList();

            // Only channels whose function id string equals the hex form of the shutter channel
            // handle are read. The null-conditional drops channels that have no function.
            foreach (var channel in DeviceDescriptionProvider.DeviceDescription.Channels.Where(x => x.Function?.Id == Extension.Elvotix.Utils.HexUtils.ConvertToHexString(FunctionHandle.FID_SAHSHUTTER_CHANNEL)))
            {
                // Index is a hex string parsed in base 16, so "1F" gives channel 31.
                var channelIndex = Convert.ToUInt16(channel.Index, 16);
                operations.AddRange(_parameterServices.GetService<IShutterService>().GetAllShutterParametersOperation(channelIndex));
            }

            operations.AddRange(_parameterServices.GetService<IShutterTemplateService>().GetAllShutterTemplateParametersOperation());

            return operations;
        }

        public override ushort GetSwitchShutterChannelIndex(byte output)
        {
            // Example: output 2 maps to channel 32, which GetOutputConfiguration reads at list
            // position 31.
            return (ushort)(30 + output);
        }

        public override ushort GetSwitchingTemplateChannelIndex()
        {
            return 28;
        }

        public override ushort GetSecuritySettingsChannelIndex()
        {
            return 3;
        }

        public override ushort GetSahLogicChannelIndex(byte output)
        {
            return (ushort)(4 + output);
        }

        public override OutputConfiguration GetOutputConfiguration(byte output)
        {
            // Subtracting 1 turns the channel index into its zero-based position in the Channels
            // list.
            var channel = DeviceDescriptionProvider.DeviceDescription.Channels[GetSwitchShutterChannelIndex(output) - 1];

            if (channel.Function == null) return OutputConfiguration.Deactivated;

            // The id string is parsed as hex. 0xE005 means Shutter and 0xE001 means Switching. Any
            // other id counts as Deactivated, and so does a channel with no function.
            var functionId = Convert.ToInt32(channel.Function.Id, 16);

            if (functionId == 0xE005) return OutputConfiguration.Shutter;
            if (functionId == 0xE001) return OutputConfiguration.Switching;

            return OutputConfiguration.Deactivated;
        }

        public override void ResolveChannels(DeviceDescription deviceDescription)
        {
            // This is the same block walk as SasDevice.ResolveChannels: one read per block, with
            // its functions assigned to consecutive channels.
            var index = 0;
            while (index + 1 <= deviceDescription.Channels.Count)
            {
                var channel = deviceDescription.Channels[index];
                var response = _operationCreator.CreateReadSelectedFunction(Convert.ToUInt16(channel.Index, 16));
                var startIndex = index;
                foreach (var selectedFunction in response.SelectedFunctions)
                {
                    if (index >= deviceDescription.Channels.Count) break;
                    var resolvedChannel = deviceDescription.Channels[index];
                    DependencyResolver.ResolveChannel(deviceDescription, resolvedChannel, string.Format("0x{0:X4}", selectedFunction.Id));
                    index++;
                }
                if (index == startIndex) index++;
            }
        }
    }
}
