/*
 * A device's firmware update log, as GetLastUpdateLog returns it: a header line and one entry per
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Ip.IPRS30.Entities;

namespace lanleLor.Ip.IPRS30.Types
{
    public class UpdateLog
    {
        public UpdateLog(string text)
        {
            Text = text ?? string.Empty;
            Entries = Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(UpdateLogEntry.Parse)
                .Where(e => e != null)
                .ToArray();
        }

        public string Text { get; }

        public IReadOnlyList<UpdateLogEntry> Entries { get; }
    }
}
