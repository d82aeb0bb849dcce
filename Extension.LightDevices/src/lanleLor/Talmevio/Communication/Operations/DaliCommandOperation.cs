/*
 * Sends a command built from the property's Data pattern and checks the reply against its Response
 * pattern. Execute fills in the pattern with the shared channel and device and hands the bytes to
 * the base Write. In four-step mode, the override below decides which parameter bytes are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;

namespace lanleLor.Talmevio.Communication.Operations
{
    public class DaliCommandOperation : DaliOperationBase
    {
        public DaliCommandOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo, Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator)
            : base(operationRequest, deviceInfo, eventAggregator)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            // First throws if no property in DeviceInfo matches the name, index, object id and
            // data.
            var property = DeviceInfo.Properties.First(p => p.Name == DeviceInfoProperty.Name && p.Index == DeviceInfoProperty.Index && p.ObjectId == DeviceInfoProperty.ObjectId && p.Data == DeviceInfoProperty.Data);
            var data = property.Data;
            var response = property.Response;
            
            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentException(@"Missing Data parameter in " + property.Name + " command");
            }

            if (string.IsNullOrEmpty(response))
            {
                throw new ArgumentException(@"Missing Response parameter in " + property.Name + " command");
            }

            var command = data.GetCommand(DaliChannel, Device);
            // No delay after the write; this result is the only element returned.
            var operationResult = Write(deviceAccess, 0, property, command.Command);

            return new List<OperationResult>
            {
                operationResult
            };
        }

        /// <summary>
        /// Reached only in four-step mode. A command whose first byte is in
        /// InformationRequestCommands sends all its parameters; any other command sends only the
        /// shared channel, as one byte, to property 202.
        /// </summary>
        protected override void WriteCommandParameters(IDeviceAccess deviceAccess, byte[] command)
        {
            if (Extension.DALI.DlrsConsts.InformationRequestCommands.Contains(command[0]))
            {
                base.WriteCommandParameters(deviceAccess, command);
                return;
            }

            WriteCommand(deviceAccess, DaliChannel, 1, 5, 202, "PT_UNSIGNED_CHAR");
        }
    }
}
