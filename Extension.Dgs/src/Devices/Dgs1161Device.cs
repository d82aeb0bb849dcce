/*
 * Describes a DALI gateway device with one output and sixteen groups per output, turning on the
 * reset-ballast, automatic-addressing and overlapping-group features and turning off display of
 * the staircase-function status. After a connection it adds reads of the device configuration, the
 * automatic addressing status and every group name to the base class's startup requests. Its
 * cyclic refresh clears the communication controller's schedule, queues any operations the caller
 * supplies, then queues the output's status, level and color-coordinate reads, all at low
 * priority.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Model;
using Extension.Dgs.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dgs.Devices
{
    public sealed class Dgs1161Device : DgsDeviceBase
    {
        /// <summary>
        /// Internal rather than private so that the matching extension class can pass the same
        /// output count to its base class.
        /// </summary>
        internal const byte NumberOfOutputsConst = 1;
        internal const byte NumberOfGroupsPerOutputConst = 16;

        public Dgs1161Device(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator)
            :base(helpDisplayer, communicationController, eventAggregator, NumberOfOutputsConst, NumberOfGroupsPerOutputConst)
        {
            Capabilities.HasResetBallastFeature = true;
            Capabilities.HasAutomaticAddressingFeature = true;
            Capabilities.DisplayStatusOfStaircaseFunction = false;
            Capabilities.CanHaveOverlappingGroups = true;
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var operationProvider = new DgsOperationsProvider(Builder, CommunicationObject);
            // The base class's requests come first in the list, so the device-specific reads run
            // after them.
            var list = new List<IOperationRequest>(base.GetOperationRequestsToBeExecutedAfterConnecting())
                           {
                               new OperationRequest(operationProvider.CreateReadDeviceConfigurationOperation(this)),
                               new OperationRequest(CreateReadAutomaticAddressingStatusOperation())
                           };
            // One request is added for each group-name read operation the provider creates, after
            // the configuration and addressing-status reads.
            list.AddRange(operationProvider.CreateReadGroupNameOperations(this).Select(op => new OperationRequest(op)));
            return list;

        }

        public override void ScheduleCyclicRefreshOfDaliOutputData(byte outputIndex, IEnumerable<IOperation> operationsToBeScheduledAsFirst = null)
        {
            // Empties the controller's schedule before the new refresh set is queued.
            CommunicationController.Clear(false);
            if (operationsToBeScheduledAsFirst != null)
            {
                // These are queued before the refresh operations at the same priority, so they
                // come first.
                CommunicationController.Schedule(operationsToBeScheduledAsFirst, Priority.Low);
            }
            CommunicationController.Schedule(CreateOperations(outputIndex, status: true, emergencyStatus: true, 
                lightLevel: true, tXLevel: true, colorTemperature: false, 
                colorCoordinates: true, colorRgbwaf: false, statusOfStaircaseFunction: true, rGBWAFControl: false, emergencyProgress: false), Priority.Low);
        }
    }
}
