/*
 * Parses the output-status reply: byte 1 holds the count, and the bytes after it hold one fault
 * code per output, numbered from 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Extension.Uds.Model
{
	public class OutputsStatuses
	{
		public byte NumberOfOutputs { get; }

		public IEnumerable<OutputStatus> Statuses { get; }

		public OutputsStatuses(byte[] rawResponseFromDevice)
		{
			// A null or one-byte reply leaves NumberOfOutputs at 0 and yields no statuses.
			if (rawResponseFromDevice == null || rawResponseFromDevice.Length < 2)
			{
				Statuses = Enumerable.Empty<OutputStatus>();
				return;
			}
			NumberOfOutputs = rawResponseFromDevice[1];
			// Deferred query over the array, rerun on each enumeration; Take stops at the count,
			// or earlier if fewer bytes follow.
			Statuses = rawResponseFromDevice.Skip(2).Take(NumberOfOutputs).Select((b, i) => new OutputStatus((byte) i, b));
		}
	}

	public class OutputStatus
	{
		public byte Output { get; }

		public ErrorStatus Status { get; }

		public OutputStatus(byte output, byte rawByte)
		{
			Output = output;
			Status = (ErrorStatus) rawByte;
		}
	}
}
