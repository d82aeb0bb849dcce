/*
 * Decodes device bytes into a 4-byte boolean, true only when the integer equals 1, and into a
 * 32-bit float. The reverse flag flips the byte order before BitConverter reads them.
 */
using System;
using System.Linq;

namespace lanleLor.Base
{
	public static class DataPointTypesConverter
	{
		public static bool DecodeB1(byte[] input, bool reverseInput)
		{
			if (input == null)
				return false;
			if (input.Length != 4)
				return false;
			if (reverseInput)
				return BitConverter.ToInt32(input.Reverse().ToArray(), 0) == 1;
			return BitConverter.ToInt32(input, 0) == 1;
		}

		public static float DecodeF32(byte[] input, bool reverseInput)
		{
			if (reverseInput)
				return BitConverter.ToSingle(input.Reverse().ToArray(), 0);
			return BitConverter.ToSingle(input, 0);
		}
	}
}
