/*
 * Normalises a property value to bytes: a byte array is returned unchanged and an int array is
 * converted element by element.
 */
using Knx.Falcon;
using System;
using System.Collections.Generic;

namespace lanleLor.EnOcean
{
    internal static class Utils
    {
        internal static IEnumerable<byte> ConvertToByteArray(object value)
        {
            if (value is byte[])
                return (byte[])value;

            // Any other type, or null, fails here; in the default unchecked context each int keeps
            // only its low eight bits, so 300 becomes 44.
            return Array.ConvertAll((int[])value, i => (byte)i);
        }
    }
}
