/*
 * The current value of the parameter that a referenced operand names (by its index): a channel
 * parameter is read from the channel being checked, a device parameter from the device channel
 * (0), as many bytes as the parameter's datapoint type holds.
 */
using System;
using System.Linq;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
	public partial class ParameterResolver : IParameterResolver
	{
		private const ushort DeviceChannelIndex = 0;

		private readonly IRequestCreator _requestCreator;
		private readonly IParameterServices _parameterServices;

		public ParameterResolver(IRequestCreator requestCreator, IParameterServices parameterServices)
		{
			_requestCreator = requestCreator;
			_parameterServices = parameterServices;
		}

		public object Resolve(IOperand operand, ushort channelIndex, DeviceDescription deviceDescription)
		{
			// Only the three device parameter types read from channel 0; all other types read from
			// channelIndex.
			var isDeviceParameter = operand.Type == OperandType.OperandDeviceParameterValueUnsigned
			                        || operand.Type == OperandType.OperandDeviceParameterValueSigned
			                        || operand.Type == OperandType.OperandDeviceParameterValueFloat16;
			var readChannel = isDeviceParameter ? DeviceChannelIndex : channelIndex;
			// The operand index is hexadecimal text, so "1F" selects parameter 31; non-hex text
			// throws FormatException and anything above FF throws OverflowException.
			var parameterIndex = Convert.ToByte(operand.Index, 16);

			var parameter = FindParameter(deviceDescription, isDeviceParameter, channelIndex, operand.Index);
			// Datapoint length is in bits and becomes bytes: 16 gives 2, 32 gives 4, and 4 gives
			// 0, which is raised to 1. A missing parameter or length counts as 8 bits, one byte.
			var length = Math.Max(1, (parameter?.ParameterInfo?.DatapointTypeInfo?.Length ?? 8) / 8);

			// Length 1 reads a byte, length 2 a ushort, and 3 or more a uint; a null response
			// yields 0, and every branch boxes the value as ulong.
			switch (length)
			{
				case 1:
					return (ulong)(_requestCreator.ReadByteParameterOneChannel(readChannel, parameterIndex)?.ParameterValue ?? 0);
				case 2:
					return (ulong)(_requestCreator.ReadUshortParameterOneChannel(readChannel, parameterIndex)?.ParameterValue ?? 0);
				default:
					return (ulong)(_requestCreator.ReadUintParameterOneChannel(readChannel, parameterIndex)?.ParameterValue ?? 0);
			}
		}

		private static Models.IParameter FindParameter(DeviceDescription deviceDescription, bool isDeviceParameter, ushort channelIndex, string index)
		{
			if (isDeviceParameter)
				return deviceDescription.Parameters.All().FirstOrDefault(x => SameIndex(x.Index, index));

			// Channel indexes are hex text too, and channels with a null Index are skipped; a
			// missing channel or function gives null.
			var channel = deviceDescription.Channels.FirstOrDefault(x => x.Index != null && Convert.ToUInt16(x.Index, 16) == channelIndex);
			return channel?.Function?.Parameters.All().FirstOrDefault(x => SameIndex(x.Index, index));
		}

		private static bool SameIndex(string first, string second)
		{
			// Compares numerically, so "0A" and "a" match; a null on either side never matches.
			return first != null && second != null && Convert.ToUInt16(first, 16) == Convert.ToUInt16(second, 16);
		}
	}
}
