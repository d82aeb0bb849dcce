/*
 * Header row type that adds no state or logic beyond its base row.
 */

namespace Extension.Elvotix.ViewModels.Overview
{
    public class HeaderRow : OverviewRowBase
    {
        /// <summary>
        /// Both arguments pass unchanged to the base constructor.
        /// </summary>
        public HeaderRow(Devices.SasDevice device, string header) : base(device, header)
        {
        }
    }
}
