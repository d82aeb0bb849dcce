/*
 * One value of the actuator on the bus. The description's Data is the request for channel 0; the
 * channel goes into it as OperationCreator puts it: a read request (0x50..0x53) names the channel
 * in its second byte, and its answer's part at ByteIndex is the value; a write (0x0A) addresses the
 * channel's communication object and carries the value (CreateRequest). The request is written at
 * the property's first element, whatever the channel.
 */
using System;
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;
using lanleLor.Utils;

namespace lanleLor.Lanvaza.Communication
{
	public class LanvazaRequestOperation : PropertyOperationBase
	{
		public LanvazaRequestOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
			: base(operationRequest, deviceInfo)
		{
		}

		public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
		{
			var request = DeviceInfoProperty.Data.ConvertToByteArray(',');
			if (Value != null)
			{
				request = OperationCreator.CreateRequest((byte)channel, Convert.ToInt32(Value), (LanvazaOperation)request[0], (ObjectIndex)BitConverter.ToUInt16(request, 1));
				var write = Write(deviceAccess, request, 0);
				return new[] { new OperationResult(DeviceInfoProperty, write.Value, write.Result) };
			}

			request[1] = (byte)channel;
			var writeCommand = Write(deviceAccess, request, 0);
			if (writeCommand.Result != ExecutionResult.Success)
				return new[] { OperationResult.GetEmpty(DeviceInfoProperty, OperationResultFailCause.None, writeCommand.Result) };

			var readCommand = Read(deviceAccess, Mode.Normal, 0);
			return new[] { new OperationResult(DeviceInfoProperty, ValueAtByteIndex(readCommand.Value), readCommand.Result) };
		}
	}
}
