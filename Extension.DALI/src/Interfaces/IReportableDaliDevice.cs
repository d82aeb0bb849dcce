/*
 * What the DALI reports read from a gateway: its name and address, its outputs with their ballasts
 * and groups, and the reads that fill them in before a report is written.
 */
using System.Collections.Generic;
using Extension.DALI.Devices;
using Extension.DALI.Model;
using Knx.Falcon;

namespace Extension.DALI.Interfaces
{
    public interface IReportableDaliDevice
    {
        string DeviceName { get; set; }

        IndividualAddress IndividualAddress { get; }

        byte NumberOfDaliOutputs { get; }

        byte NumberOfBallastsPerOutput { get; }

        byte NumberOfGroupsPerOutput { get; }

        IEnumerable<DaliOutput> Outputs { get; }

        string GetName(byte output, byte index, GroupOrDevice groupOrDevice, bool waitForOperationToEnd = false, bool scheduleNameReadIfNotReadYet = false);

        IEnumerable<int> GetEnabledSlaves(byte channel);

        IEnumerable<int> GetSlaveFailures(byte channel);

        bool CheckIfDeviceIsAssignedToSomeGroup(byte channel, byte device, out DaliGroup daliGroup);

        bool CheckIfDeviceIsEmergencyDeviceDiscoveredInRuntime(byte channel, byte device);

        void Clear();

        void ScheduleAllDataReadOperationsNeededForReportGeneration();

        void ScheduleCyclicRefreshOfGeneralData();
    }
}
