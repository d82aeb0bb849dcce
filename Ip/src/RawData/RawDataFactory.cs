/*
 * Splits raw discovery data into its "key=value" (or "key: value") lines; other lines are kept
 * whole under an empty key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Ip.RawData
{
    public class RawDataFactory : IRawDataFactory
    {
        public IEnumerable<KeyValuePair<string, string>> Parse(Devices.RawData rawData)
        {
            return (rawData?.Data ?? string.Empty)
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line =>
                {
                    var separator = line.IndexOfAny(new[] { '=', ':' });
                    return separator > 0
                        ? new KeyValuePair<string, string>(line.Substring(0, separator).Trim(), line.Substring(separator + 1).Trim())
                        : new KeyValuePair<string, string>(string.Empty, line.Trim());
                })
                .ToArray();
        }
    }
}
