/*
 * Keeps a device client session alive on a sliding timeout. Each Begin call checks whether the
 * last activity is older than the timeout. If it is, the call requests a new read or write session
 * from the device, unless the controller is running cyclical operations, and then stamps the
 * current time. Requests are sent as function-property invocations on the builder and run through
 * the communication controller. Revoke and Stop end the session and reset the timestamp, so the
 * next Begin call opens a fresh session.
 */
using System;
using Extension.Elvotix.Communication.Responses;
using Extension.Elvotix.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.PropertiesGenerator;

namespace Extension.Elvotix.Communication.Requests
{
    public class Session : ISession
    {
        private readonly IBuilder _builder;
        private readonly ICommunicationController _communicationController;
        private DateTime _sessionStartTime;

        /// <summary>
        /// True once more than timeout minus one seconds have passed; with the default of 20 this
        /// becomes true after 19 s of inactivity.
        /// </summary>
        private bool _endOfSession => DateTime.Now.Subtract(_sessionStartTime).TotalSeconds > _standardTimeoutInSec - 1;
        private int _standardTimeoutInSec = 20;

        public Session(IBuilder builder, ICommunicationController communicationController)
        {
            _builder = builder;
            _communicationController = communicationController;
            // This makes the very first Begin call see an ended session (60 s > 19 s) and open
            // one.
            _sessionStartTime = DateTime.Now.Subtract(new TimeSpan(0, 1, 0)); // StartTime auf eine Minute in der Vergangenheit setzen.
        }

        public void BeginRead(uint sessionTimeoutInSec = 20)
        {
            // The check uses the timeout stored by an earlier call, and the new value only applies
            // from here on. Example: with a stored timeout of 20 and 25 s idle, BeginRead(30)
            // reopens the session, and later checks then allow 29 s.
            if (_endOfSession)
            {
                _standardTimeoutInSec = (int)sessionTimeoutInSec;

                if (!_communicationController.HasCyclicalOperations)
                    StartSession(false);
            }

            // The time is stamped even when no session was started, so every call extends the
            // window.
            _sessionStartTime = DateTime.Now;
        }

        public void BeginWrite(uint sessionTimeoutInSec = 20)
        {
            if (_endOfSession)
            {
                _standardTimeoutInSec = (int)sessionTimeoutInSec;

                if (!_communicationController.HasCyclicalOperations)
                    StartSession(true);
            }

            _sessionStartTime = DateTime.Now;
        }

        /// <summary>
        /// Throws SessionException when the device gives no valid reply or the reply lacks the
        /// requested read or write right. The start time is updated only on success.
        /// </summary>
        private void StartSession(bool writeSession)
        {
            var response = CreateRequestClientSession(ClientSessionControl.StartClientSession);

            if (writeSession && (response == null || !response.CanWrite))
                throw new SessionException("Can't start write client session.");
            if (!writeSession && (response == null || !response.CanRead))
                throw new SessionException("Can't start read client session.");

            _sessionStartTime = DateTime.Now;
        }

        private RequestClientSessionResponse CreateRequestClientSession(ClientSessionControl clientSessionControl)
        {
            // Payload: reserved byte, command, length 3, channel 0 as two bytes, then the control
            // byte.
            var bytes = RequestUtils.BuildRequestPayload((byte)Command.RequestClientSession, 3, 0, (byte)clientSessionControl);
            RequestClientSessionResponse response = null;

            var operation = _builder.InvokeFunctionProperty(0xD0, 0, bytes, (responseRaw) =>
            {
                // A reply of any length other than 9 bytes leaves response null, which
                // StartSession treats as a failure.
                if (responseRaw == null || responseRaw.Length != 9)
                    return;
                response = new RequestClientSessionResponse(responseRaw);
            })
            .BuildOperation(OperationNameCreator.CreateOperationName(Command.ReadRequestClientSession, (int)clientSessionControl));

            _communicationController.ScheduleAndWaitUntilExecuted(operation, Priority.Medium);
            return response;
        }

        private ReadClientSessionInfoResponse CreateReadClientSesionInfo()
        {
            var bytes = RequestUtils.BuildRequestPayload((byte)Command.ReadClientSessionInfo, 2, 0);
            ReadClientSessionInfoResponse response = null;

            // This uses the same 9-byte guard as CreateRequestClientSession, and its payload
            // carries no extra byte after the channel.
            var operation = _builder.InvokeFunctionProperty(0xD0, 0, bytes, (responseRaw) =>
            {
                if (responseRaw == null || responseRaw.Length != 9)
                    return;
                response = new ReadClientSessionInfoResponse(responseRaw);
            })
           .BuildOperation(OperationNameCreator.CreateOperationName(Command.ReadClientSessionInfo));

            _communicationController.ScheduleAndWaitUntilExecuted(operation, Priority.Medium);
            return response;
        }

        public void Reset()
        {
            // Refreshes the timestamp only while cyclical operations run, which are exactly the
            // cases where Begin calls skip StartSession.
            if (_communicationController.HasCyclicalOperations)
                _sessionStartTime = DateTime.Now;
        }

        public void Revoke()
        {
            var bytes = RequestUtils.BuildRequestPayload((byte)Command.RequestClientSession, 3, 0, (byte)ClientSessionControl.RevokeClientSession);

            var operation = _builder.InvokeFunctionProperty(0xD0, 0, bytes)
                .BuildOperation(OperationNameCreator.CreateOperationName(Command.ReadRequestClientSession, (int)ClientSessionControl.RevokeClientSession));

            // The request is scheduled without waiting and without a reply callback. The timestamp
            // is reset right away, whatever the outcome.
            _communicationController.Schedule(operation);

            _sessionStartTime = DateTime.MinValue;
        }

        public void Stop()
        {
            var bytes = RequestUtils.BuildRequestPayload((byte)Command.RequestClientSession, 3, 0, (byte)ClientSessionControl.StopClientSession);

            var operation = _builder.InvokeFunctionProperty(0xD0, 0, bytes)
                .BuildOperation(OperationNameCreator.CreateOperationName(Command.ReadRequestClientSession, (int)ClientSessionControl.StopClientSession));

            // Pending operations are cleared first, and the stop request is then sent at low
            // priority and awaited.
            _communicationController.Clear(false);
            _communicationController.ScheduleAndWaitUntilExecuted(operation, Priority.Low);

            _sessionStartTime = DateTime.MinValue;
        }
    }

    [Serializable]
    public class SessionException : Exception
    {
        public SessionException(string message) : base(message) { }
        /// <summary>
        /// Serialization constructor for the [Serializable] exception.
        /// </summary>
        protected SessionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
    }
}
