/*
 * Declares per-channel alarm operations: model and request accessors, callback reads that return
 * alarm statuses as raw bytes, and setters that switch one alarm on or off and return a bool.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System;
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Services.Events;
    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;
    using Extension.Elvotix.Model;

    using lanleLor.Base.Interfaces.Communication;

    public interface ISecurityService : IService
    {
        event EventHandler<DataEvent> ReadAllAlarmStatusesEvent;

        Security GetSecurityParameters();

        IEnumerable<IOperationRequest> GetAllSecurityParametersOperation(ushort channelIndex);

        /// <summary>
        /// Takes no callback and returns nothing, so ReadAllAlarmStatusesEvent is the only member
        /// here that can deliver its results.
        /// </summary>
        void ReadAllAlarmStatuses(ushort channelIndex);

        void GetAlarmStatuses(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetSafetyPriorityAlarmStatuses(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetWeatherSafetyAlarmStatuses(ushort channelIndex, System.Action<byte[]> responseAction);

        bool SetAlarmStatus(ushort channelIndex, AlarmType alarmType, bool activate);

        bool SetSafetyAlarmStatus(ushort channelIndex, SafetyAlarmType safetyAlarmType, bool activate);
    }
}
