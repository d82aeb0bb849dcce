/*
 * Sends a command described by a device property's Data pattern and checks the reply against its
 * Response pattern. Execute finds the matching property, builds the ten-byte command from the
 * shared channel and device, and runs one Write with no delay. In four-step mode, the override
 * decides which parameter bytes are sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using Microsoft.Practices.Prism.Events;
using Extension.DALI;

namespace lanleLor.Talmevio.Communication.Operations
{
    public class DaliCommandOperation : DaliOperationBase
    {
        public DaliCommandOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo, IEventAggregator eventAggregator) :
            base(operationRequest, deviceInfo, eventAggregator)
        {
        }

        /// <summary>
        /// The channel and timerRate arguments are not used.
        /// </summary>
        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            // First throws if no property matches on name, index, object id and Data.
            var deviceInfo = DeviceInfo.Properties.First(
                p =>
                    p.Name == DeviceInfoProperty.Name && p.Index == DeviceInfoProperty.Index &&
                    p.ObjectId == DeviceInfoProperty.ObjectId && p.Data == DeviceInfoProperty.Data);
            var data = deviceInfo.Data;
            var response = deviceInfo.Response;

            // Both Data and Response are required: Data builds the command, and Response validates
            // the reply.
            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentException("Missing Data parameter in " + deviceInfo.Name + " command");
            }

            if (string.IsNullOrEmpty(response))
            {
                throw new ArgumentException("Missing Response parameter in " + deviceInfo.Name + " command");

            }
            var result = Write(deviceAccess, 0, deviceInfo, data.GetCommand(DaliChannel, Device).Command);
            return new List<OperationResult> { result };
        }

        /// <summary>
        /// Only information-request commands send their own parameter bytes. Every other command
        /// sends just the shared channel, as one element, to property 202.
        /// </summary>
        protected override void WriteCommandParameters(IDeviceAccess deviceAccess, byte[] command)
        {
            if (DlrsConsts.InformationRequestCommands.Contains(command[0]))
            {
                base.WriteCommandParameters(deviceAccess, command);
            }
            else
            {
                WriteCommand(deviceAccess, DaliChannel, 1, 5, 202, "PT_UNSIGNED_CHAR");
            }
        }
    }
}
