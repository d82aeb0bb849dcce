/*
 * Declares per-channel shutter operations: model and request accessors, reads and commands. Reads
 * come in two forms: six parameterless read-all methods, one for each of the six events, and
 * per-channel getters that hand raw bytes to a callback. Every movement and setting command takes
 * a ushort channel index and returns a bool.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Services.Events;
    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;

    using lanleLor.Base.Interfaces.Communication;

    public interface IShutterService : IService
    {
        /// <summary>
        /// Position events carry ushort values, while status and alarm-mask events carry bytes, so
        /// each handler must match its event's payload type.
        /// </summary>
        event System.EventHandler<CommunicationEvent<ushort>> ReadAllBlindsPositionEvent;
        event System.EventHandler<CommunicationEvent<ushort>> ReadAllSlatsPositionEvent;
        event System.EventHandler<CommunicationEvent<byte>> ReadAllSlatusesOfOperationEvent;
        event System.EventHandler<CommunicationEvent<byte>> ReadAllWeatherSafetyAlarmsMask1Event;
        event System.EventHandler<CommunicationEvent<byte>> ReadAllWeatherSafetyAlarmsMask2Event;
        event System.EventHandler<CommunicationEvent<byte>> ReadAllSunProtectionStatusesEvent;

        Shutter GetShutterChannelParameters(ushort channel);

        IEnumerable<IOperationRequest> GetAllShutterParametersOperation(ushort channel);

        void ReadAllWeatherSafetyAlarmsMask1();

        void ReadAllWeatherSafetyAlarmsMask2();

        void GetWeatherSafetyAlarms(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetExposedInternalValues(ushort channelIndex, System.Action<byte[]> responseAction);

        /// <summary>
        /// Pairs with ReadAllSlatusesOfOperationEvent, although its name carries an extra Shutter
        /// prefix.
        /// </summary>
        void ReadShutterAllSlatusesOfOperation();

        void GetStatusOfOperation(ushort channelIndex, System.Action<byte[]> responseAction);

        void ReadAllSlatsPosition();

        void GetSlatPosition(ushort channelIndex, System.Action<byte[]> responseAction);

        void ReadAllBlindsPosition();

        void GetBlindPosition(ushort channelIndex, System.Action<byte[]> responseAction);

        void ReadAllSunProtectionStatuses();

        void GetSunProtectionStatuses(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetScenesPosition(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetSunProtectionSlatAndHeightPosition(ushort channelIndex, System.Action<byte[]> responseAction);

        bool MoveUp(ushort channelIndex);

        bool MoveDown(ushort channelIndex);

        /// <summary>
        /// OperatingMode declares BlindShutter and Percentage as aliases of
        /// BlindShutterWithSlatAdjustment, so all three pass the same value 0 and cannot be told
        /// apart here.
        /// </summary>
        bool StepUp(ushort channelIndex, Extension.Elvotix.Model.Shutter.OperatingMode operatingMode);

        bool StepDown(ushort channelIndex, Extension.Elvotix.Model.Shutter.OperatingMode operatingMode);

        bool Stop(ushort channelIndex, Extension.Elvotix.Model.Shutter.OperatingMode operatingMode);

        bool TriggerReferenceTravel(ushort channelIndex);

        /// <summary>
        /// Height and slat positions are bytes, 0 to 255; the signature sets no narrower range.
        /// </summary>
        bool MoveToHeightPosition(ushort channelIndex, byte heightPosition);

        bool MoveToSlatPosition(ushort channelIndex, byte slatPosition);

        bool LimitTravelRange(ushort channelIndex, bool limitTravel);

        bool MoveUpLimited(ushort channelIndex);

        bool MoveDownLimited(ushort channelIndex);

        /// <summary>
        /// The scene number is a byte, and no range is set here.
        /// </summary>
        bool RecallScene(ushort channelIndex, byte sceneNumber);

        bool StoreScene(ushort channelIndex, byte sceneNumber);

        bool SetBlock(ushort channelIndex, bool block);

        /// <summary>
        /// The 1-bit form passes one flag and the 2-bit form two, each together with the mode;
        /// ForcedOperationMode's Inactive and Deactivated both equal 0.
        /// </summary>
        bool Set1BitForcedOperation(ushort channelIndex, bool isForcedOperation, Extension.Elvotix.Model.Shutter.ForcedOperationMode forcedOperationMode);

        bool Set2BitForcedOperation(ushort channelIndex, bool bit1, bool bit2, Extension.Elvotix.Model.Shutter.ForcedOperationMode forcedOperationMode);

        bool SetAutomaticSunProtection(ushort channelIndex, bool automaticSunProtection);

        bool SetAutomaticControlBlocked(ushort channelIndex, bool automaticControlBlocked);

        bool SetDirectControlBlocked(ushort channelIndex, bool directControlBlocked);

        bool SetSun(ushort channelIndex, bool sun);

        bool SetHeightForSun(ushort channelIndex, byte heightPosition);

        bool SetSlatForSun(ushort channelIndex, byte slatPosition);
    }
}
