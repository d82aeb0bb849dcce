/*
 * Logs a slice of a raw configuration buffer as one debug line of hex bytes, labelled with the
 * runtime type name of the object the bytes were parsed into.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Logger;

namespace Extension.Hvac;

public static class HvacLogUtils
{
    public static void LogConfigurationBytes(object configurationObject, IEnumerable<byte> rawData, int offset,
        int numberOfConfigurationBytes)
    {
        // If offset is past the end of rawData, Skip yields nothing, so the line reports 0 bytes
        // and an empty list instead of throwing.
        IEnumerable<byte> objectBytes = rawData.Skip(offset).Take(numberOfConfigurationBytes);
        var bytes = objectBytes.ToArray();
        // The label is padded to 60 characters so the byte lists line up across entries, e.g.
        // three bytes print as "0x01,0xA0,0xFF".
        var newLineMessageToLog = (configurationObject.GetType().Name + " " + bytes.Length + " bytes").PadRight(60) +
                                  " " + string.Join(",", bytes.Select(b => "0x" + b.ToString("X2")));
        Logger.GetLogger().LogDebug(null, newLineMessageToLog);
    }
}
