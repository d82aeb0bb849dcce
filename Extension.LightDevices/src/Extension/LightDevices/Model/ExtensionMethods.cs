/*
 * Helpers on TalmevioPropertyForFunction: one reads the protocol byte from the member's
 * EnumValueByteTag attribute, and the others build readable names for read and write operations.
 */
using System.Linq;
using lanleLor.Utils;

namespace Extension.LightDevices.Model
{
	public static class ExtensionMethods
	{
		public static byte GetProperty(this TalmevioPropertyForFunction talmevioPropertyForFunction)
		{
			return ReflectionUtils.ExtractAttributeFromEnumValue<EnumValueByteTag>(talmevioPropertyForFunction).Value;
		}

		public static string CreateReadOperationNameForAllChannels(this TalmevioPropertyForFunction talmevioPropertyForFunction, byte numberOfChannels)
		{
			return $"Read.{talmevioPropertyForFunction}.ChAll";
		}

		public static string CreateReadOperationNameForSpecificChannel(this TalmevioPropertyForFunction talmevioPropertyForFunction, byte channel)
		{
			return $"Read.{talmevioPropertyForFunction}.Ch{channel}";
		}

		public static string CreateWriteOperationNameForSpecificChannel(this TalmevioPropertyForFunction talmevioPropertyForFunction, byte channel, byte[] value)
		{
			// Value bytes are joined with dots; e.g. channel 0 with {120, 0} gives a name ending
			// in .Ch0.Val120.0.
			return $"Write.{talmevioPropertyForFunction}.Ch{channel}.Val{string.Join(".", value)}";
		}
	}
}
