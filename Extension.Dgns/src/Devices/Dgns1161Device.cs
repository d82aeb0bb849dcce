/*
 * Models a device with one output and 16 groups per output on top of DgsDeviceBase, turning on its
 * reset-ballast, automatic-addressing and emergency-light capabilities at construction. After a
 * connection it adds its own reads to the base class's requests: device configuration, automatic
 * addressing status, and group names. Cyclic refresh of one output clears the communication
 * controller, then schedules any caller-supplied operations and the output's reads at highest
 * priority.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Dgs.Devices;
using Extension.DALI.Devices;
using Extension.Dgs.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dgns.Devices
{
    public sealed class Dgns1161Device : DgsDeviceBase
    {
        /// <summary>
        /// The base constructor is given the literals 1 and 16 rather than these constants, so
        /// changing a constant alone does not change the base configuration.
        /// </summary>
        internal const byte NumberOfOutputsConst = 1;

        internal const byte NumberOfGroupsPerOutputConst = 16;

        public Dgns1161Device(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator)
            : base(helpDisplayer, communicationController, eventAggregator, 1, 16)
        {
            base.Capabilities.HasResetBallastFeature = true;
            base.Capabilities.HasAutomaticAddressingFeature = true;
            base.Capabilities.EmergencyLightsCapable = true;
            base.Capabilities.CanSetEmergencyLevel = true;
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            DgsOperationsProvider dgsOperationsProvider = new DgsOperationsProvider(Builder, base.CommunicationObject);
            // Base requests come first in the list, then the configuration and addressing-status
            // reads. Group-name reads are appended at the end, so the returned order is base,
            // configuration, addressing, names.
            List<IOperationRequest> list = new List<IOperationRequest>(base.GetOperationRequestsToBeExecutedAfterConnecting())
            {
                new OperationRequest(dgsOperationsProvider.CreateReadDeviceConfigurationOperation(this)),
                new OperationRequest(CreateReadAutomaticAddressingStatusOperation())
            };
            list.AddRange(from op in dgsOperationsProvider.CreateReadGroupNameOperations(this)
                select new OperationRequest(op));
            return list;
        }

        public override void ScheduleCyclicRefreshOfDaliOutputData(byte outputIndex, IEnumerable<IOperation> operationsToBeScheduledAsFirst = null)
        {
            // The controller is cleared before anything is scheduled, so the cyclic set built
            // below is not simply added on top of what was scheduled before this call.
            CommunicationController.Clear(false);
            if (operationsToBeScheduledAsFirst != null)
            {
                // When supplied, these are scheduled before the output reads with the same
                // priority and cyclic mode. Null skips this step.
                CommunicationController.Schedule(operationsToBeScheduledAsFirst, Priority.Highest, ExecutionMode.Cyclic);
            }
            // Group membership, scene 0 and last-known arc level or error are left out of the
            // cyclic refresh. Every other read flag is enabled.
            CommunicationController.Schedule(CreateOperations(outputIndex, readQueryActualLevel: true, readQueryActualFadeTime: true, readQueryActualFadeRate: true, readQueryActualArcLevel: true, readGroupsForOutput: false, readDali2Attributes: true, readQueryGearType: true, readQueryLabel: true, readScene0: false, readQueryLastKnownArcLevelOrError: false), Priority.Highest, ExecutionMode.Cyclic);
        }

        // DaliDevice.CreateOperations under the names this model gives its flags.
        private new IEnumerable<IOperation> CreateOperations(byte channel, bool readQueryActualLevel, bool readQueryActualFadeTime, bool readQueryActualFadeRate, bool readQueryActualArcLevel,
            bool readGroupsForOutput, bool readDali2Attributes, bool readQueryGearType, bool readQueryLabel, bool readScene0, bool readQueryLastKnownArcLevelOrError)
        {
            return base.CreateOperations(channel, readQueryActualLevel, readQueryActualFadeTime, readQueryActualFadeRate, readQueryActualArcLevel,
                readGroupsForOutput, readDali2Attributes, readQueryGearType, readQueryLabel, readScene0, readQueryLastKnownArcLevelOrError);
        }
    }
}
