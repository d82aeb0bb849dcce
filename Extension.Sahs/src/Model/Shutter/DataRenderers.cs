/*
 * Formats raw shutter positions as percentage strings for display and maps the end positions to
 * status values. Slat positions are shown only in Percentage mode; any other mode shows "-".
 */
using lanleLor.Base;

namespace Extension.Elvotix.Model.Shutter
{
    public static class DataRenderers
    {
        /// <summary>
        /// The scaled variants treat 255 as 100 %, so 128 renders as "50 %" after rounding to whole
        /// percent.
        /// </summary>
        public static string RenderSlatPositionScaled(OperatingMode operatingMode, ushort position) =>
            operatingMode == OperatingMode.Percentage ? $"{100 * position / 255D:0} %" : "-";


        public static string RenderHeightPositionScaled(ushort position) => $"{100 * position / 255D:0} %";

        /// <summary>
        /// The unscaled variants treat 1020 as full travel, so 510 renders as "50 %".
        /// </summary>
        public static string RenderSlatPosition(OperatingMode operatingMode, ushort position) =>
            operatingMode == OperatingMode.Percentage ? $"{100 * position / 1020D:0} %" : "-";

        public static string RenderHeightPosition(ushort position) => $"{100 * position / 1020D:0} %";

        public static Status ConvertToUpperPositionStatus(this ushort position) => position == 0 ? Status.Activ : Status.Inactiv;
        /// <summary>
        /// Only exactly 1020 counts as the lower end position; 0 counts as the upper end.
        /// </summary>
        public static Status ConvertToLowerPositionStatus(this ushort position) => position == 1020 ? Status.Activ : Status.Inactiv;
    }
}
