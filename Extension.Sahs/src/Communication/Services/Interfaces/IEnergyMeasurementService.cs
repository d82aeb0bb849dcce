/*
 * Declares per-channel energy measurement operations for a device: model accessors,
 * operation-request builders, many channel reads and a set of writes. Each read takes a ushort
 * channel index and hands its reply to the given callback only as a raw byte array, so decoding is
 * the caller's job. The threshold, voltage, power-factor and intermediate-meter writes take a byte
 * channel index instead, so through them only channels 0 to 255 can be addressed. Reset and
 * acknowledge give their result back directly as a bool.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;

    using lanleLor.Base;
    using lanleLor.Base.Interfaces.Communication;

    public interface IEnergyMeasurementService : IService
    {
        bool IsShortFrames();
        IEnumerable<EnergyMeasurement> GetAllEnergyMeasurementParameters();
        /// <summary>
        /// Returns the model for one channel, while the parameterless method above yields a
        /// sequence of models.
        /// </summary>
        EnergyMeasurement GetChannelEnergyMeasurementParameters(ushort channel);
        /// <summary>
        /// Returns operation requests for the channel instead of values, leaving it to the caller
        /// to decide when and how they run.
        /// </summary>
        IEnumerable<IOperationRequest> GetAllEnergyMeasurementParametersOperation(ushort channel);

        void GetCurrent(ushort channelIndex, System.Action<byte[]> responseAction);

        /// <summary>
        /// The SendImmediateOnce default is bound at the call site from the type it is compiled
        /// against, so calls through this interface get it even if an implementing class declares a
        /// different default.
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

        void GetIntermediateMeterEnergyConsumptionGroup(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTotalEnergyPeriodConsumptionGroup(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetIntermediateMeterPeriodConsumptionGroup(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetContactStatusSupervision(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetMonitoringLoadStatusThresholds(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetPowerFactorAndVoltage(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetVoltage(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetPowerFactor(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetCurrentOverloadLimit(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetCurrentInOperationLimit(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetCurrentUnderloadLimit(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetCurrentStandbyLimit(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTotalEnergyPeriodHistoryIndex(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTotalEnergyPeriodConsumptionDay1To3(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTotalEnergyPeriodConsumptionDay4To6(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTotalEnergyPeriodConsumptionDay7(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetIntermediateMeterPeriodElementIndex(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetIntermediateMeterPeriodDay1Data(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetIntermediateMeterPeriodDay1Date(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetIntermediateMeterPeriodDay2Data(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetIntermediateMeterPeriodDay2Date(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetIntermediateMeterPeriodDay3Data(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetIntermediateMeterPeriodDay3Date(ushort channelIndex, System.Action<byte[]> responseAction);

        /// <summary>
        /// Unlike the reads, reset and acknowledge give their outcome straight back as a bool
        /// rather than through a callback.
        /// </summary>
        bool ResetTotalEnergyMeter(ushort channelIndex);
        
        bool StatusSupervisionAcknowledge(ushort channelIndex);

        /// <summary>
        /// The four threshold setters share one shape and return nothing, so the caller gets no
        /// success result from them; an index above 255 cannot be passed without a cast, and in
        /// unchecked code (byte)300 silently becomes 44.
        /// </summary>
        void SetOverloadMaximumThreshold(byte channelIndex, float limit, bool current);

        void SetInOperationOverloadThreshold(byte channelIndex, float limit, bool current);

        void SetUnderloadInOperationThreshold(byte channelIndex, float limit, bool current);

        void SetStandbyUnderloadThreshold(byte channelIndex, float limit, bool current);
        
        /// <summary>
        /// Voltage and power factor are passed as float, and the signatures set no range on them.
        /// </summary>
        void SetVoltage(byte channelIndex, float voltage);
        
        void SetPowerFactorCosPhi(byte channelIndex, float powerFactor);
        
        /// <summary>
        /// One method covers both directions, chosen by the bool.
        /// </summary>
        void StartStopIntermediateMeter(byte channelIndex, bool startIntermediateMeter);
    }
}
