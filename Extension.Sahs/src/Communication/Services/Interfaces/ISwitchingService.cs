/*
 * Declares per-channel switching operations: model and request accessors, reads and commands. Six
 * parameterless read-all methods each pair with one of the six events, while per-channel getters
 * hand raw bytes to a callback. Most commands return a bool, but SetDurationStaircaseLighting and
 * SetLoadShedding return void and give the caller no result.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Services.Events;
    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;
    using Extension.Elvotix.Model;

    using lanleLor.Base.Interfaces.Communication;

    public interface ISwitchingService : IService
    {
        event System.EventHandler<CommunicationEvent<byte>> ReadAllSwitchingStatusEvent;
        /// <summary>
        /// These two events carry a byte array per notification, while the other four carry a
        /// single byte.
        /// </summary>
        event System.EventHandler<CommunicationEvent<byte[]>> ReadAllSwitchingStatesEvent;
        event System.EventHandler<CommunicationEvent<byte[]>> ReadAllPriorityStatesEvent;
        event System.EventHandler<CommunicationEvent<byte>> ReadAllStatusesOfOperationEvent;
        event System.EventHandler<CommunicationEvent<byte>> ReadAllLoadSheddingStagesEvent;
        event System.EventHandler<CommunicationEvent<byte>> ReadAllTimeFunctionEnabledEvent;

        Switching GetSwitchingChannelParameters(ushort channel);

        IEnumerable<IOperationRequest> GetAllSwitchingParametersOperation(ushort channel);

        void ReadAllSwitchingStatus();

        void GetSwitchingStatus(ushort channelIndex, System.Action<byte[]> responseAction);

        void ReadAllSwitchingStates();

        void GetSwitchStates(ushort channelIndex, System.Action<byte[]> responseAction);

        void ReadAllPriorityStates();

        void GetSwitchPriorities(ushort channelIndex, System.Action<byte[]> responseAction);

        /// <summary>
        /// Pairs with ReadAllStatusesOfOperationEvent, although the words in its name come in a
        /// different order.
        /// </summary>
        void ReadSwitchingAllStatusesOfOperation();

        void GetStatusOfOperation(ushort channelIndex, System.Action<byte[]> responseAction);

        void ReadAllLoadSheddingStages();

        void GetLoadSheddingStage(ushort channelIndex, System.Action<byte[]> responseAction);

        void ReadAllTimeFunctionEnabled();

        void GetTimeFunctionValues(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetStaircaseLightingTime(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetTimeFunctionEnabled(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetScenesAssignedValue(ushort channelIndex, System.Action<byte[]> responseAction);

        bool DisableTimeFunction(ushort channelIndex, bool disable);

        bool DisableStaircase(ushort channelIndex, bool disable);

        /// <summary>
        /// Both staircase-lighting setters have identical parameter lists, so only the method name
        /// decides which one a caller reaches.
        /// </summary>
        bool SetStaircaseLightingPermamentOn(ushort channelIndex, bool permamentOn);
        
        bool SetStaircaseLighting(ushort channelIndex, bool permamentOn);

        /// <summary>
        /// A ushort count of seconds caps the duration at 65535 s, which is 18 h 12 min 15 s.
        /// </summary>
        void SetDurationStaircaseLighting(ushort channelIndex, ushort totalSeconds);

        bool RecallScene(ushort channelIndex, byte sceneNumber);

        bool StoreScene(ushort channelIndex, byte sceneNumber);

        /// <summary>
        /// Unlike the device-wide SetLoadShedding, this one works per channel and returns void.
        /// </summary>
        void SetLoadShedding(ushort channelIndex, byte loadSheddingStage);

        /// <summary>
        /// Uses the shutter ForcedOperationMode enum, in which Inactive and Deactivated are both 0.
        /// </summary>
        bool Set1BitForcedOperation(ushort channelIndex, bool isForcedOperation, Extension.Elvotix.Model.Shutter.ForcedOperationMode forcedOperationMode);

        bool Set2BitForcedOperation(ushort channelIndex, bool bit1, bool bit2, Extension.Elvotix.Model.Shutter.ForcedOperationMode forcedOperationMode);

        bool SetBlock(ushort channelIndex, bool block);

        bool ToggleBlinking(ushort channelIndex, bool blinking);

        bool SetSwitchingStatus(ushort channelIndex, bool switchOn);
    }
}
