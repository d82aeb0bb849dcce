/*
 * Specializes SasDevice for devices with energy measurement, where each output uses a pair of
 * channels: switching at 33 + 2n and energy measurement at 34 + 2n. The template and logic
 * channels move to 31 and 7 + n, while security stays at the base channel 2. Connect-time requests
 * extend the base list with energy measurement, group monitoring and energy template reads.
 */
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Xml.Interfaces;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Model.Handle;

namespace Extension.Elvotix.Devices
{
    public class SasProfessionalDevice : SasDevice
    {
        /// <summary>
        /// This is the same instance given to the base, whose own field is private.
        /// </summary>
        private readonly ISahParameterServices _parameterServices;

        protected SasProfessionalDevice(ICommunicationController communicationController, ushort deviceType,
            byte numberOfOutputs, byte ratedCurrent, string deviceRange, IDeviceDescriptionProvider deviceDescriptionProvider,
            IDependencyResolver dependencyResolver, IOperationCreator operationCreator, ISahDependencyChecker dependencychecker,
            ISahParameterServices parameterServices, IMenuItemsManager menuItemsManager, IMessageBoxService messageBoxService,
            IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator) : base(communicationController, deviceType,
            numberOfOutputs, ratedCurrent, deviceRange, deviceDescriptionProvider, dependencyResolver, operationCreator,
            dependencychecker, parameterServices, menuItemsManager, messageBoxService, helpDisplayer, eventAggregator)
        {
            _parameterServices = parameterServices;
        }

        public override ushort GetSwitchShutterChannelIndex(byte output)
        {
            // Example: output 0 uses channel 33 and output 1 uses channel 35. Each output's energy
            // channel is the next one up.
            return (ushort)(33 + output * 2);
        }

        public override ushort GetSwitchingTemplateChannelIndex()
        {
            return 31;
        }

        public override ushort GetSahLogicChannelIndex(byte output)
        {
            return (ushort)(7 + output);
        }

        public override ushort GetEnergyMeasurementChannelIndex(byte output)
        {
            return (ushort)(34 + output * 2);
        }

        /// <summary>
        /// The base list is built first and, through virtual dispatch, already reads the switching
        /// template from channel 31. Energy measurement channels follow, then group monitoring
        /// channels, then one energy template batch.
        /// </summary>
        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var operations = base.GetOperationRequestsToBeExecutedAfterConnecting().ToList();

            // Channels without a selected function are skipped. Only those whose id equals the hex
            // form of the energy measurement handle are read, each with its hex Index parsed as
            // the channel number.
            foreach (var channel in DeviceDescriptionProvider.DeviceDescription.Channels.Where(x => x.Function?.Id == Extension.Elvotix.Utils.HexUtils.ConvertToHexString(FunctionHandle.FID_ENERGY_MEASUREMENT)))
            {
                var channelIndex = Convert.ToUInt16(channel.Index, 16);
                operations.AddRange(_parameterServices.GetService<IEnergyMeasurementService>().GetAllEnergyMeasurementParametersOperation(channelIndex));
            }

            foreach (var channel in DeviceDescriptionProvider.DeviceDescription.Channels.Where(x => x.Function?.Id == Extension.Elvotix.Utils.HexUtils.ConvertToHexString(FunctionHandle.FID_GROUP_MONITORING)))
            {
                var channelIndex = Convert.ToUInt16(channel.Index, 16);
                operations.AddRange(_parameterServices.GetService<IGroupMonitoringService>().GetAllGroupMonitoringParametersOperation(channelIndex));
            }

            operations.AddRange(_parameterServices.GetService<IEnergyMeasurementTemplateService>().GetAllEnergyMeasurementTemplateParametersOperation());

            return operations;
        }
    }
}
