/*
 * Builds the bus operations that drive the device channel by channel. Every request is a small
 * byte payload written to property 0xc9 of object 5 through the builder, and read requests then
 * read the same property back and pass the reply to a callback. Set commands address a channel by
 * adding channel × 30 to an object index. Read operations turn replies into ChannelStatus,
 * AutomaticStatus, TimesResult or ScenesConfiguration, and their operation names are the same
 * strings the simulated device lists as property names.
 */
using System;
using System.Linq;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Lanvaza.Interfaces;
using lanleLor.Lanvaza.Model;
using lanleLor.Utils;
using Knx.Bus.Common;

namespace lanleLor.Lanvaza.Communication
{
	internal class OperationCreator : IOperationCreator
	{
		/// <summary>
		/// Every method starts its write or write-and-read chain from this one builder field.
		/// </summary>
		private readonly IBuilder _builder = new OperationBasedBuilder();

		private const byte PropertyIdx = 0xc9;
		private const byte ObjectIdx = 5;
		/// <summary>
		/// Stride between channels in the object-index space: channel 2 with object index n
		/// addresses n + 60.
		/// </summary>
		private const byte ChannelOffset = 30;

		/// <summary>
		/// The operation code, the channel's object index (low byte first) and the value (four
		/// bytes, low first).
		/// </summary>
		internal static byte[] CreateRequest(byte channel, int value, LanvazaOperation lanvazaOperation, ObjectIndex objectIndex)
		{
			var payload = new byte[7];

			payload[0] = (byte)lanvazaOperation;
			// Bytes 1–2 hold the sum, cast to ushort and written by BitConverter in the machine's
			// byte order; for example channel 2 adds 60 to the object index.
			Array.Copy(BitConverter.GetBytes((ushort)((int)objectIndex + channel * ChannelOffset)), 0, payload, 1, 2);
			// The whole int fills bytes 3–6, so a height of 300 becomes 2C 01 00 00 on a
			// little-endian machine, and negative values go out in two's complement.
			Array.Copy(BitConverter.GetBytes(value), 0, payload, 3, 4);
			return payload;
		}

		private  IOperation CreateOperation(byte channel, int value, LanvazaOperation lanvazaOperation, ObjectIndex objectIndex)
		{
			var payload = CreateRequest(channel, value, lanvazaOperation, objectIndex);

			// A single write with no read-back; the name, such as "Operation1->300", labels the
			// operation.
			return _builder.WriteProperty(PropertyIdx, ObjectIdx, payload, PropertyDataType.UnsignedChar, 0x01).BuildOperation($"{lanvazaOperation}->{value}");
		}

		public IOperation CreateSetHeightOperation(byte channel, int height)
		{
			// Height and slat differ only in the object index, and both use Operation1.
			return CreateOperation(channel, height, LanvazaOperation.Operation1, ObjectIndex.MoveToHeight);
		}

		public  IOperation CreateSetSlatOperation(byte channel, int slat)
		{
			return CreateOperation(channel, slat, LanvazaOperation.Operation1, ObjectIndex.MoveToSlat);
		}

		public IOperation CreateChannelSpecificOperation(byte channel, byte status, LanvazaOperation lanvazaOperation, ObjectIndex objectIndex)
		{
			var payload = new byte[7];

			payload[0] = (byte)lanvazaOperation;
			Array.Copy(BitConverter.GetBytes((ushort)((int)objectIndex + channel * ChannelOffset)), 0, payload, 1, 2);
			// Only byte 3 carries the status and bytes 4–6 stay zero, whereas CreateRequest fills
			// four value bytes.
			payload[3] = status;

			return _builder.WriteProperty(PropertyIdx, ObjectIdx, payload, PropertyDataType.UnsignedChar, 0x01).BuildOperation($"{lanvazaOperation}.{objectIndex}->{status}");
		}

		public IOperation CreateChannelSpecificOperation(byte channel, double value, LanvazaOperation lanvazaOperation, ObjectIndex objectIndex)
		{
			var payload = new byte[7];

			payload[0] = (byte)lanvazaOperation;
			Array.Copy(BitConverter.GetBytes((ushort)((int)objectIndex + channel * ChannelOffset)), 0, payload, 1, 2);
			// EIS5Type encodes the value, and only the first two bytes of its BitConverter output
			// are copied, to bytes 3 and 4, leaving bytes 5–6 zero.
			var bytes = BitConverter.GetBytes(EIS5Type.EncodeDouble(Convert.ToDouble(value)));
			payload[3] = bytes[0];
			payload[4] = bytes[1];

			return _builder.WriteProperty(PropertyIdx, ObjectIdx, payload, PropertyDataType.UnsignedChar, 0x01).BuildOperation($"{lanvazaOperation}.{objectIndex}->{value}");
		}

		public IOperation CreateReadDeviceStatusOperation(byte channel, Action<ChannelStatus> channelStatusReceivedAction)
		{
			// A 10-byte request holding the code and the channel, the rest zero; the read asks for
			// the same length, and ChannelStatus needs 9 bytes, plus a 10th for its extended
			// fields.
			var payload = new byte[] { (byte)LanvazaOperation.DeviceStatus0, channel, 0, 0, 0, 0, 0, 0, 0, 0 };

			// The callback runs when the reply is read and uses the channel captured from this
			// call.
			return _builder.WriteProperty(PropertyIdx, ObjectIdx, payload, PropertyDataType.UnsignedChar, 0x01).ReadProperty(PropertyIdx, ObjectIdx, (byte)payload.Length, PropertyDataType.UnsignedChar, result =>
				channelStatusReceivedAction(new ChannelStatus(channel, result.ToArray())), 0x01).BuildOperation($"Read.Channel{channel}.Status");
		}

		public IOperation CreateReadDeviceAutomaticStatusOperation(byte channel, Action<AutomaticStatus> channelStatusReceivedAction)
		{
			// Eight bytes, which is the minimum AutomaticStatus needs to fill its fields.
			var payload = new byte[] { (byte)LanvazaOperation.DeviceStatus1, channel, 0, 0, 0, 0, 0, 0 };

			return _builder.WriteProperty(PropertyIdx, ObjectIdx, payload, PropertyDataType.UnsignedChar, 0x01).ReadProperty(PropertyIdx, ObjectIdx, (byte)payload.Length, PropertyDataType.UnsignedChar, result =>
				channelStatusReceivedAction(new AutomaticStatus(channel, result.ToArray())), 0x01).BuildOperation($"Read.Channel{channel}.AutomaticStatus");
		}

		public IOperation CreateReadTimesOperation(byte channel, Action<TimesResult> timesResultAction)
		{
			// Ten bytes, because TimesResult reads indexes 3 through 9 of the reply.
			var payload = new byte[] { (byte)LanvazaOperation.Operation3, channel, 0, 0, 0, 0, 0, 0, 0, 0 };

			return _builder.WriteProperty(PropertyIdx, ObjectIdx, payload, PropertyDataType.UnsignedChar, 0x01).ReadProperty(PropertyIdx, ObjectIdx, (byte)payload.Length, PropertyDataType.UnsignedChar, result =>
				timesResultAction(new TimesResult(channel, result.ToArray())), 0x01).BuildOperation($"Read.Channel{channel}.Times");
		}

		public IOperation CreateReadScenesConfigurationOperation(byte channel, Action<ScenesConfiguration> resultHandler)
		{
			// The two requests differ only in byte 3 (0, then 1), and each reply adds its bytes
			// 4–7, giving the 8 bytes (64 scene flags) that ScenesConfiguration decodes.
			var payload1 = new byte[] { (byte)LanvazaOperation.Operation4, channel, 0, 0, 0, 0, 0, 0 };

			var payload2 = new byte[] { (byte)LanvazaOperation.Operation4, channel, 0, 0x01, 0, 0, 0, 0 };
			// Both callbacks share this list: the first read fills it, and the second appends to
			// it and only then calls resultHandler.
			var localResultStorage = new System.Collections.Generic.List<byte>();

			return _builder.WriteProperty(PropertyIdx, ObjectIdx, payload1, PropertyDataType.UnsignedChar, 0x01).ReadProperty(PropertyIdx, ObjectIdx, (byte)payload1.Length, PropertyDataType.UnsignedChar, bytes =>
			{
				localResultStorage.AddRange(bytes.Skip(4).Take(4));
			}, 0x01).WriteProperty(PropertyIdx, ObjectIdx, payload2, PropertyDataType.UnsignedChar, 0x01).ReadProperty(PropertyIdx, ObjectIdx, (byte)payload2.Length, PropertyDataType.UnsignedChar, bytes =>
			{
				localResultStorage.AddRange(bytes.Skip(4).Take(4));
				resultHandler(new ScenesConfiguration(channel, localResultStorage));
			}, 0x01).BuildOperation($"Ch{channel}.ReadScenesConfiguration");
		}

		public IOperation CreateAlarmOperation(AlarmCode alarmCode, bool statusToAchieve)
		{
			var statusByte = Convert.ToByte(statusToAchieve);

			// The alarm code sits in byte 1 where other requests put a channel, and the target
			// state goes in byte 3 as 1 or 0.
			var payload = new byte[] { (byte)LanvazaOperation.Operation2, (byte)alarmCode, 0, statusByte, 0, 0, 0 };

			// The reply is read but its contents are discarded.
			return _builder.WriteProperty(PropertyIdx, ObjectIdx, payload, PropertyDataType.UnsignedChar, 0x01).ReadProperty(PropertyIdx, ObjectIdx, (byte)payload.Length, PropertyDataType.UnsignedChar, r =>
			{
			}, 0x01).BuildOperation($"{alarmCode}->{statusToAchieve}");
		}

		public IOperation CreateRecallOrSetSceneOperation(byte channel, byte sceneNumber, bool isSetSceneOperation)
		{
			var payload = new byte[7];

			payload[0] = (byte)LanvazaOperation.Operation1;
			// Object index 20 is fixed here, so channel 1 addresses 50, written as 32 00.
			Array.Copy(BitConverter.GetBytes((ushort)(20 + channel * ChannelOffset)), 0, payload, 1, 2);
			// Callers count scenes from 1 and the payload counts from 0; scene 0 wraps to 0xFF.
			payload[3] = (byte)(sceneNumber - 1);
			if (isSetSceneOperation)
			{
				// Bit 7 turns a recall into a store: channel 1, scene 3 with isSetSceneOperation
				// gives byte 3 = 0x02 | 0x80 = 0x82.
				payload[3] |= 0x80;
			}

			var operationName = isSetSceneOperation ? "SetScene" : "RecallScene";

			return _builder.WriteProperty(PropertyIdx, ObjectIdx, payload, PropertyDataType.UnsignedChar, 0x02).BuildOperation($"Ch{channel}.{operationName}{sceneNumber}");
		}
	}
}
