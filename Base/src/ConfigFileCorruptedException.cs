/*
 * Exception that signals a corrupted configuration file; the protected constructor lets standard
 * runtime serialization rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace lanleLor.Base
{
	[Serializable]
	public class ConfigFileCorruptedException : Exception
	{
		public ConfigFileCorruptedException(string message) : base(message)
		{
		}

		protected ConfigFileCorruptedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
