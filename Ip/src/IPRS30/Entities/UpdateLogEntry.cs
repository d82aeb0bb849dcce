/*
 * One line of a device's firmware update log: "<time>\t<session>\t<action>\t<step>\t<total steps>\t
 * <status>\t<description>", each field in angle brackets.
 */
using System;
using System.Globalization;
using System.Linq;

namespace lanleLor.Ip.IPRS30.Entities
{
    /// <summary>
    /// Parses one tab-separated log line into immutable fields. Parse is the only way to build an
    /// instance, so every entry has all seven fields set. A line that does not fit gives null
    /// rather than an exception, which lets UpdateLog filter out the header line and other
    /// non-entry lines.
    /// </summary>
    public class UpdateLogEntry
    {
        public string Time { get; private set; }
        public int SessionId { get; private set; }
        public int Action { get; private set; }
        public int Step { get; private set; }
        public int TotalSteps { get; private set; }
        public int StatusCode { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// Null for a line that is not an entry (e.g. the log's header line).
        /// </summary>
        public static UpdateLogEntry Parse(string line)
        {
            // Each field is trimmed and then stripped of its surrounding angle brackets, so "<12>"
            // becomes "12". Fields after the seventh are ignored. A null line throws here.
            var fields = line.Split('\t').Select(f => f.Trim().TrimStart('<').TrimEnd('>')).ToArray();
            // Fewer than seven fields, or any non-integer among fields 1 to 5, means the line is
            // not an entry. The time and description fields are never checked.
            if (fields.Length < 7
                || !int.TryParse(fields[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var sessionId)
                || !int.TryParse(fields[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var action)
                || !int.TryParse(fields[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out var step)
                || !int.TryParse(fields[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out var totalSteps)
                || !int.TryParse(fields[5], NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusCode))
            {
                return null;
            }
            return new UpdateLogEntry
            {
                Time = fields[0].Replace('_', ' ').Trim(),
                SessionId = sessionId,
                Action = action,
                Step = step,
                TotalSteps = totalSteps,
                StatusCode = statusCode,
                Description = fields[6].Replace('_', ' ')
            };
        }
    }
}
