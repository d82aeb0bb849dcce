/*
 * Declares group monitoring operations in the same shape as the energy measurement service: model
 * and request accessors, callback reads that hand raw bytes to the caller, and write methods. Its
 * read and set signatures repeat a subset of that service's with identical parameter lists. It has
 * no intermediate meter, voltage, power factor or supervision members, and it adds GetString.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;

    using lanleLor.Base;
    using lanleLor.Base.Interfaces.Communication;

    public interface IGroupMonitoringService : IService
    {
        bool IsShortFrames();
        IEnumerable<GroupMonitoring> GetAllGroupMonitoringParameters();
        GroupMonitoring GetChannelGroupMonitoringParameters(ushort channel);
        IEnumerable<IOperationRequest> GetAllGroupMonitoringParametersOperation(ushort channel);

        void GetCurrent(ushort channelIndex, System.Action<byte[]> responseAction);

        /// <summary>
        /// As in the energy service, a call made through this interface takes its SendImmediateOnce
        /// default from this declaration.
        /// </summary>
        void GetPower(ushort channelIndex, System.Action<byte[]> responseAction, ExecutionMode executionMode = ExecutionMode.SendImmediateOnce);

        void GetTotalEnergyConsumptionValue(
            ushort channelIndex,
            System.Action<byte[]> responseAction,
            ExecutionMode executionMode = ExecutionMode.SendImmediateOnce);

        void GetTotalEnergyConsumptionDate(
            ushort channelIndex,
            System.Action<byte[]> responseAction,
            ExecutionMode executionMode = ExecutionMode.SendImmediateOnce);

        void GetTodayTotalEnergyConsumption(
            ushort channelIndex,
            System.Action<byte[]> responseAction,
            ExecutionMode executionMode = ExecutionMode.SendImmediateOnce);

        void GetTotalEnergyPeriodConsumptionGroup(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetMonitoringLoadStatusThresholds(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetCurrentOverloadLimit(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetCurrentInOperationLimit(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetCurrentUnderloadLimit(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetCurrentStandbyLimit(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTotalEnergyPeriodHistoryIndex(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTotalEnergyPeriodConsumptionDay1To3(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTotalEnergyPeriodConsumptionDay4To6(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTotalEnergyPeriodConsumptionDay7(ushort channelIndex, System.Action<byte[]> responseAction);

        /// <summary>
        /// Returns a bool directly, while the four threshold setters below return void.
        /// </summary>
        bool ResetTotalEnergyMeter(ushort channelIndex);

        /// <summary>
        /// The threshold setters take a byte channel index while the reads take ushort, so channels
        /// above 255 can only be read, not given thresholds.
        /// </summary>
        void SetOverloadMaximumThreshold(byte channelIndex, float limit, bool current);

        void SetInOperationOverloadThreshold(byte channelIndex, float limit, bool current);

        void SetUnderloadInOperationThreshold(byte channelIndex, float limit, bool current);

        void SetStandbyUnderloadThreshold(byte channelIndex, float limit, bool current);

        /// <summary>
        /// Unlike the other reads here, this one has no counterpart in the energy measurement
        /// service.
        /// </summary>
        void GetString(ushort channelIndex, System.Action<byte[]> responseAction);
    }
}
