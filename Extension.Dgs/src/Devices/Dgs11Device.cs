/*
 * Describes a DALI gateway device with two outputs, no groups and dimming mode turned off. It
 * keeps the base class's startup requests. For a cyclic refresh it clears the schedule, queues any
 * operations the caller supplies, then queues the status, emergency status, level and staircase
 * reads at low priority.
 */
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dgs.Devices
{
    public sealed class Dgs11Device : DgsDeviceBase
    {
        private const byte NumberOfOutputsConst = 2;
        /// <summary>
        /// Zero groups per output also keeps the groups tab out of the extension view model.
        /// </summary>
        private const byte NumberOfGroupsPerOutputConst = 0;

        public Dgs11Device(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator)
            : base(helpDisplayer, communicationController, eventAggregator, NumberOfOutputsConst, NumberOfGroupsPerOutputConst)
        {
            Capabilities.HasDimmingMode = false;
        }

        public override void ScheduleCyclicRefreshOfDaliOutputData(byte outputIndex, IEnumerable<IOperation> operationsToBeScheduledAsFirst = null)
        {
            CommunicationController.Clear(false);
            if (operationsToBeScheduledAsFirst != null)
            {
                CommunicationController.Schedule(operationsToBeScheduledAsFirst, Priority.Low);
            }
            // Unlike the single-output variant, this refresh does not read color coordinates.
            CommunicationController.Schedule(CreateOperations(outputIndex, status: true, emergencyStatus: true, lightLevel: true,
                tXLevel: true, colorTemperature: false, colorCoordinates: false, colorRgbwaf: false, statusOfStaircaseFunction: true,
                rGBWAFControl: false, emergencyProgress: false), Priority.Low);

        }
    }
}
