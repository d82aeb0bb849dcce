/*
 * Holds the communication service shared by the output and fan controllers. It turns a raw command
 * payload into a single write of the ControlCommand property, property 200, of a given object.
 */
using System;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Interfaces;
using lanleLor.Communication.Operations;
using lanleLor.Communication;
using DeviceInfoProperty = lanleLor.Base.DeviceInfoProperty;
using OperationRequest = lanleLor.Communication.Operations.OperationRequest;

namespace lanleLor.Fca.Communication
{
    internal abstract class ControllerBase
    {
        protected readonly ICommunicationService CommunicationService;

        protected ControllerBase(ICommunicationService communicationService)
        {
            CommunicationService = communicationService;
        }

        /// <summary>
        /// Describes the write-only, non-refreshed ControlCommand property of objectId with cnt
        /// elements; callers set cnt to the payload length so that the write carries every byte.
        /// Because it is virtual, a subclass override changes both the Execute writes and the
        /// telegrams OutputController builds.
        /// </summary>
        protected virtual DeviceInfoProperty CreateExecuteCommandProperty(byte objectId, byte cnt)
        {
            return new DeviceInfoProperty
            {
                Name = "ControlCommand",
                PropertyName = "ControlCommand",
                PropertyId = 200,
                ObjectId = objectId,
                PropertiesAccess = new Base.PropertiesAccessModeDirect(),
                ObjectName = "50.051",
                EibPropertyDataType = "PT_UNSIGNED_CHAR",
                Index = 1,
                ChannelsAware = "NoChannels",
                ReadOnConnectionInit = false,
                Refresh = false,
                Priority = 0x01,
                MaxNumberOfChannelsSpecified = false,
                WriteOnly = true,
                Elements = cnt
            };
        }

        protected void Execute(byte[] data, byte objectIdx)
        {       
            // The element count is taken from the payload, so a three-byte command yields a
            // property with Elements 3.
            var writeOp = new WriteOnlyOperation(new OperationRequest(CreateExecuteCommandProperty(objectIdx, (byte)data.Length), data), null);
            CommunicationService.ExecuteOperation(writeOp);
        }
    }
}
