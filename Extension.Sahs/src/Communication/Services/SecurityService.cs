/*
 * Builds, caches and schedules the device requests for the security function. Security parameters
 * are parsed once from the data of base.ReadAllChannelParameters and kept in _security until Clear
 * empties both the cache and that list. Alarm statuses are read through function property 227,
 * with the reply going either to ReadAllAlarmStatusesEvent or to a delegate the caller passes in.
 * Alarm inputs are written through function property 218, but only after DependencyChecker reports
 * the input as enabled. Every read or write opens a session read or write with the value 20 before
 * it schedules its operation on the communication controller.
 */
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Services.Events;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Model;
using Extension.Elvotix.Xml.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Communication.Services
{
    /// <summary>
    /// Adds security-specific reads and writes on top of BaseService, which supplies the session,
    /// operation builder, device description and channel parameter list used here.
    /// </summary>
    public class SecurityService : BaseService, ISecurityService, Extension.Elvotix.Communication.Services.Interfaces.IService
    {
        #region private Fields
        /// <summary>
        /// Parsed security parameters; null until the first GetSecurityParameters call and set back
        /// to null by Clear.
        /// </summary>
        private Security _security;
        #endregion private Fields

        #region Public Properties
        /// <summary>
        /// Must be assigned before SetAlarmStatus or SetSafetyAlarmStatus gets one of its listed
        /// alarm types, because those branches call it directly and would throw
        /// NullReferenceException on null.
        /// </summary>
        public ISahDependencyChecker DependencyChecker { get; set; }
        #endregion Public Properties

        #region Events
        /// <summary>
        /// Raised with the raw response of ReadAllAlarmStatuses; the null-conditional invoke makes
        /// a reply with no subscribers a no-op.
        /// </summary>
        public event EventHandler<DataEvent> ReadAllAlarmStatusesEvent;
        #endregion Events

        #region Construction
        /// <summary>
        /// Passes every dependency to BaseService; DependencyChecker is not set here and has to be
        /// assigned afterwards.
        /// </summary>
        public SecurityService(ICommunicationController communicationController,
                               Extension.Elvotix.Communication.Requests.ISession session,
                               Extension.Elvotix.Communication.Requests.IOperationCreator operationCreator,
                               Extension.Elvotix.Interfaces.IDeviceDescriptionProvider deviceDescriptionProvider,
                               Extension.Elvotix.Communication.Services.Interfaces.IFramesService framesService) :
            base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
        }
        #endregion Construction

        #region ISecurityService Members

        /// <summary>
        /// Returns the cached Security, building it on first use from the data of every entry in
        /// ReadAllChannelParameters together with the security function's description.
        /// </summary>
        public Security GetSecurityParameters()
        {
            if (_security == null)
            {
                // Takes only the Data byte array of each entry, keeping the entries' order.
                List<byte[]> allData = base.ReadAllChannelParameters.Select(x => x.Data).ToList();
                // With no channel parameter data there is nothing to parse, so the call throws
                // instead of caching an empty result.
                if (!allData.Any())
                    throw new ArgumentNullException(@"There are no security parameters.");

                // Finds the function whose Id equals the security handle as a hex string; First
                // throws InvalidOperationException if the device description has no such function.
                Extension.Elvotix.Description.Models.Function function = base.DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == FunctionHandle.FID_SAHSECURITY.ConvertToHexString());
                // Once this is set, later calls return the same instance even if
                // ReadAllChannelParameters changes, until Clear runs.
                _security = new Security(allData, function);
            }

            return _security;
        }

        /// <summary>
        /// Delegates to the base helper, passing the security function id as a hex string and the
        /// fixed arguments 1 and 0.
        /// </summary>
        public IEnumerable<IOperationRequest> GetAllSecurityParametersOperation(ushort channelIndex)
        {
            IEnumerable<IOperationRequest> allParametersOperations = base.GetAllParametersOperations(channelIndex,
                                                                                                    FunctionHandle.FID_SAHSECURITY.ConvertToHexString(),
                                                                                                    1, 0);
            return allParametersOperations;
        }

        /// <summary>
        /// Resets both pieces of state together, so the next GetSecurityParameters parses new data
        /// rather than the old cache or leftover entries.
        /// </summary>
        public override void Clear()
        {
            _security = null;
            base.ReadAllChannelParameters.Clear();
        }
        #endregion ISecurityService Members

        #region Security Functions

        /// <summary>
        /// Reads the alarm status group 1/3 for a channel and reports the reply through
        /// ReadAllAlarmStatusesEvent instead of a caller-supplied callback.
        /// </summary>
        public void ReadAllAlarmStatuses(ushort channelIndex)
        {
            // Request (6) :  <ROOM> <227.0> <10><4><1><3> 
            base.Session.BeginRead(20);

            // Main index 1 with sub index 3 is the same pair GetAlarmStatuses uses; the three read
            // methods differ only in this pair and in where the reply goes.
            byte mainIndex = 1;
            byte subIndex = 3;
            byte[] data = RequestUtils.BuildRequestPayload((byte)0x1,
                                                           (byte)0x4,
                                                           channelIndex,
                                                           mainIndex, subIndex);

            // Calls property 227, index 0, with the payload; for channel 2 the payload is built
            // from 0x1, 0x4, 2, 1, 3.
            IOperation operation = Builder.InvokeFunctionProperty((byte)227, 0,
                                                                        data,
                                                                        (x) =>
                                                                        {
                                                                            // handle alarm status
                                                                            ReadAllAlarmStatusesEvent?.Invoke(this, new DataEvent(x));
                                                                        })
                                                                      .BuildOperation(Extension.Elvotix.Communication.OperationNameCreator.CreateChannelsOperationName(Extension.Elvotix.Communication.Command.GetCore, @"ReadAllAlarmStatuses"),
                                                                                      null, null);
            // Scheduled at Idle priority in Response mode, like the other alarm status reads.
            base.CommunicationController.Schedule(operation, lanleLor.Base.Priority.Idle, ExecutionMode.Response);
        }

        /// <summary>
        /// Sends the same 1/3 request as ReadAllAlarmStatuses but hands the reply bytes to
        /// responseAction.
        /// </summary>
        public void GetAlarmStatuses(ushort channelIndex, Action<byte[]> responseAction)
        {
            // Request (6) :  <ROOM> <227.0> <10><4><1><3> 
            base.Session.BeginRead(20);

            byte mainIndex = 1;
            byte subIndex = 3;
            byte[] data = RequestUtils.BuildRequestPayload((byte)0x1,
                                                           (byte)0x4,
                                                           channelIndex,
                                                           mainIndex, subIndex);

            // The operation name is built from the channel and the main index, unlike
            // ReadAllAlarmStatuses, whose name uses the fixed label ReadAllAlarmStatuses and no
            // channel.
            IOperation operation = Builder.InvokeFunctionProperty((byte)227, 0,
                                                                    data,
                                                                    responseAction)
                                                          .BuildOperation(Extension.Elvotix.Communication.OperationNameCreator.CreateChannelOperationName(Extension.Elvotix.Communication.Command.GetCore, channelIndex, mainIndex),
                                                                          null,
                                                                          null);
            base.CommunicationController.Schedule(operation, lanleLor.Base.Priority.Idle, ExecutionMode.Response);
        }

        /// <summary>
        /// Reads the status group with main index 3 and sub index 5 and passes the reply to
        /// responseAction.
        /// </summary>
        public void GetSafetyPriorityAlarmStatuses(ushort channelIndex, Action<byte[]> responseAction)
        {
            // Request (6) :  <ROOM> <227.0> <10><4><3><5> 
            base.Session.BeginRead(20);

            byte mainIndex = 3;
            byte subIndex = 5;
            byte[] data = RequestUtils.BuildRequestPayload((byte)0x1,
                                                           (byte)0x4,
                                                           channelIndex,
                                                           mainIndex, subIndex);

            // The name includes main index 3, so it differs from the names of the 1/3 and 6/7
            // reads for the same channel.
            IOperation operation = Builder.InvokeFunctionProperty((byte)227, 0,
                                                                        data,
                                                                        responseAction)
                                                          .BuildOperation(Extension.Elvotix.Communication.OperationNameCreator.CreateChannelOperationName(Extension.Elvotix.Communication.Command.GetCore, channelIndex, mainIndex),
                                                                          null, null);
            base.CommunicationController.Schedule(operation, lanleLor.Base.Priority.Idle, ExecutionMode.Response);
        }

        /// <summary>
        /// Reads the status group with main index 6 and sub index 7 and passes the reply to
        /// responseAction.
        /// </summary>
        public void GetWeatherSafetyAlarmStatuses(ushort channelIndex, Action<byte[]> responseAction)
        {
            // Request (6) :  <ROOM> <227.0> <10><4><6><7> 
            base.Session.BeginRead(20);

            byte mainIndex = 6;
            byte subIndex = 7;
            byte[] data = RequestUtils.BuildRequestPayload((byte)0x1,
                                                           (byte)0x4,
                                                           channelIndex,
                                                           mainIndex, subIndex);

            IOperation operation = Builder.InvokeFunctionProperty((byte)227, 0,
                                                                        data, responseAction)
                                                          .BuildOperation(Extension.Elvotix.Communication.OperationNameCreator.CreateChannelOperationName(Extension.Elvotix.Communication.Command.GetCore, channelIndex, mainIndex),
                                                                          null, null);
            base.CommunicationController.Schedule(operation, lanleLor.Base.Priority.Idle, ExecutionMode.Response);
        }

        /// <summary>
        /// Switches one alarm input on or off, but only when DependencyChecker reports that input
        /// enabled on the channel; returns whether a write was scheduled.
        /// </summary>
        public bool SetAlarmStatus(ushort channelIndex, AlarmType alarmType, bool activate)
        {
            // Request (3) :  <ROOM> <218.0> <10><5><8> <1> <13><0>
            base.Session.BeginWrite(20);

            // Defaults that stay in place for any AlarmType the switch does not list, so such a
            // value ends in the early return with false.
            byte idx = 0;
            bool enable = false;
            switch (alarmType)
            {
                // Each case looks up the input's index on the channel and whether it is enabled,
                // both under the same input handle name.
                case AlarmType.FrostAlarm:
                    idx = RequestUtils.GetInputIndexFromChannel(base.DeviceDescriptionProvider, channelIndex, SecurityInputHandle.AL_SAHSECURITY_FROSTALARM.ToString());
                    enable = this.DependencyChecker.IsInputEnabled(channelIndex, SecurityInputHandle.AL_SAHSECURITY_FROSTALARM.ToString());
                    break;
                case AlarmType.WindAlarm1:
                    idx = RequestUtils.GetInputIndexFromChannel(base.DeviceDescriptionProvider, channelIndex, SecurityInputHandle.AL_SAHSECURITY_WINDALARM_1.ToString());
                    enable = this.DependencyChecker.IsInputEnabled(channelIndex, SecurityInputHandle.AL_SAHSECURITY_WINDALARM_1.ToString());
                    break;
                case AlarmType.WindAlarm2:
                    idx = RequestUtils.GetInputIndexFromChannel(base.DeviceDescriptionProvider, channelIndex, SecurityInputHandle.AL_SAHSECURITY_WINDALARM_2.ToString());
                    enable = this.DependencyChecker.IsInputEnabled(channelIndex, SecurityInputHandle.AL_SAHSECURITY_WINDALARM_2.ToString());
                    break;
                case AlarmType.WindAlarm3:
                    idx = RequestUtils.GetInputIndexFromChannel(base.DeviceDescriptionProvider, channelIndex, SecurityInputHandle.AL_SAHSECURITY_WINDALARM_3.ToString());
                    enable = this.DependencyChecker.IsInputEnabled(channelIndex, SecurityInputHandle.AL_SAHSECURITY_WINDALARM_3.ToString());
                    break;
                case AlarmType.RainAlarm:
                    idx = RequestUtils.GetInputIndexFromChannel(base.DeviceDescriptionProvider, channelIndex, SecurityInputHandle.AL_SAHSECURITY_RAINALARM.ToString());
                    enable = this.DependencyChecker.IsInputEnabled(channelIndex, SecurityInputHandle.AL_SAHSECURITY_RAINALARM.ToString());
                    break;
            }

            // A disabled input, or an unlisted alarm type, returns false and schedules nothing.
            if (!enable)
                return enable;

            byte mainIndex = (byte)0x1;
            // The last payload byte is 1 to activate and 0 to deactivate.
            byte operation = (byte)(activate ? 0x1 : 0x0);
            // For channel 4, an input at index 13 and activate true, the payload is built from
            // 0x86, 0x5, 4, 13, 1, 1.
            byte[] data = RequestUtils.BuildRequestPayload((byte)0x86, (byte)0x5, channelIndex, idx, mainIndex, operation);
            // Property 218, index 0, with a null callback, so no reply is handled here; the name
            // uses the channel and the input index.
            IOperation op = Builder.InvokeFunctionProperty((byte)218, 0, data, null)
                                   .BuildOperation(Extension.Elvotix.Communication.OperationNameCreator.CreateChannelOperationName(Extension.Elvotix.Communication.Command.SetCommand, channelIndex, idx), null, null);

            // Writes are scheduled at BelowNormal priority in Immediate mode, while the status
            // reads use Idle priority and Response mode.
            base.CommunicationController.Schedule(op, lanleLor.Base.Priority.BelowNormal, lanleLor.Base.ExecutionMode.Immediate);

            // Always true here, because the disabled case has already returned.
            return enable;
        }

        /// <summary>
        /// Same flow as SetAlarmStatus, but for the three security inputs selected by
        /// SafetyAlarmType; an unlisted value returns false and schedules nothing.
        /// </summary>
        public bool SetSafetyAlarmStatus(ushort channelIndex, SafetyAlarmType safetyAlarmType, bool activate)
        {
            // Request (3) :  <ROOM> <218.0> <10><5><10> <1> <5><0>
            base.Session.BeginWrite(20);

            byte idx = 0;
            bool enable = false;
            switch (safetyAlarmType)
            {
                case SafetyAlarmType.Alarm1:
                    idx = RequestUtils.GetInputIndexFromChannel(base.DeviceDescriptionProvider, channelIndex, SecurityInputHandle.AL_SAHSECURITY_SECURITY_1.ToString());
                    enable = DependencyChecker.IsInputEnabled(channelIndex, SecurityInputHandle.AL_SAHSECURITY_SECURITY_1.ToString());
                    break;
                case SafetyAlarmType.Alarm2:
                    idx = RequestUtils.GetInputIndexFromChannel(base.DeviceDescriptionProvider, channelIndex, SecurityInputHandle.AL_SAHSECURITY_SECURITY_2.ToString());
                    enable = DependencyChecker.IsInputEnabled(channelIndex, SecurityInputHandle.AL_SAHSECURITY_SECURITY_2.ToString());
                    break;
                case SafetyAlarmType.Alarm3:
                    idx = RequestUtils.GetInputIndexFromChannel(base.DeviceDescriptionProvider, channelIndex, SecurityInputHandle.AL_SAHSECURITY_SECURITY_3.ToString());
                    enable = DependencyChecker.IsInputEnabled(channelIndex, SecurityInputHandle.AL_SAHSECURITY_SECURITY_3.ToString());
                    break;
            }

            if (!enable)
                return enable;

            byte mainIndex = (byte)0x1;
            byte operation = (byte)(activate ? 0x1 : 0x0);
            // The payload layout matches SetAlarmStatus; only the input index taken from the
            // switch differs.
            byte[] data = RequestUtils.BuildRequestPayload((byte)0x86, (byte)0x5, channelIndex, idx, mainIndex, operation);
            IOperation op = Builder.InvokeFunctionProperty((byte)218, 0, data, null)
                                   .BuildOperation(Extension.Elvotix.Communication.OperationNameCreator.CreateChannelOperationName(Extension.Elvotix.Communication.Command.SetCommand, channelIndex, idx), null, null);

            base.CommunicationController.Schedule(op, lanleLor.Base.Priority.BelowNormal, lanleLor.Base.ExecutionMode.Immediate);

            // True only when the write has been scheduled.
            return enable;
        }

        #endregion Security Functions

        #region IService Members
        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IService
        /// reference; it returns the base class result.
        /// </summary>
        bool Extension.Elvotix.Communication.Services.Interfaces.IService.IsSimulatedDevice()
        {
            return base.IsSimulatedDevice();
        }
        #endregion
    }

}
