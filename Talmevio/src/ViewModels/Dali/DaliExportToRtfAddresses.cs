/*
 * Builds flow-document XAML markup describing each ballast and its groups. GetExport starts a
 * fresh StringBuilder and runs the base Export, whose hooks append elements to that builder, so
 * the hooks depend on GetExport having created it. GetHeader writes a two-column info table for an
 * address and then hands the address to the supplied callback for its group details.
 * GetGroupsListHeader wraps the group tables under a Groups heading, and an unassigned address
 * gets only an empty paragraph with a margin.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using lanleLor.Talmevio.ViewModels.Dali.Export;
using Extension.DALI.Localization;


namespace lanleLor.Talmevio.ViewModels.Dali
{
    public class DaliExportToRtfAddresses : DaliExportAddressesBase
    {
        private StringBuilder _export;
        /// <summary>
        /// Widths of the label column in the info table and in the group tables, inserted into the
        /// markup as given.
        /// </summary>
        private readonly string _infoTableWidth;
        private readonly string _groupTableWidth;

        public DaliExportToRtfAddresses(DaliAddressesAndGroupsViewModel data, string infoTableWidth, string groupTableWidth)
            : base(data)
        {
            _infoTableWidth = infoTableWidth;
            _groupTableWidth = groupTableWidth;
        }

        public StringBuilder GetExport()
        {
            _export = new StringBuilder();
            Export();
            return _export;
        }

        protected override void GetHeader(DaliAddressViewModel address, Action<DaliAddressViewModel> getGroupsInfo)
        {
            // This section is closed before the callback runs, so the group output lands after it.
            _export.Append("<Section FontSize=\"" + 13 + "\">");
            _export.Append("<Paragraph Margin=\"" + DaliExportToRtfViewModel.NameParagraphInfoTable + "\" FontWeight=\"Bold\">" + LocalizableStrings.Messages["Ballast"] + "</Paragraph>");
            _export.Append("<Table Margin=\"" + "0,0,0,0" + "\">");
            _export.Append("<Table.Columns><TableColumn Width=\"" + _infoTableWidth + "\" /><TableColumn Width=\"30\" /></Table.Columns>");
            // The empty first TableRow leaves a blank line above the data rows.
            _export.Append("<TableRowGroup><TableRow />");
            // Ids are zero-based, so Id 0 is shown as 1.
            AddRow("KNXNumber", (address.Id + 1).ToString(CultureInfo.InvariantCulture));
            int numberOfGroups = Data.GetGroupsForAddress(address).Count();
            // Zero groups prints the localized No instead of 0; 3 groups prints 3.
            AddRow("DaliGroupAssignments", numberOfGroups == 0 ? No : numberOfGroups.ToString(CultureInfo.InvariantCulture));
            AddRow("DaliDeviceIsMonitored", address.IsMonitored ? Yes : No);
            // Lamp failure and lost ballast are read from the same LampStatus, so at most one of
            // the two rows is given Yes.
            AddRow("LampFailure2", address.LampStatus == LampStatus.LampFailure ? Yes : No);
            AddRow("BallastIsLost2", address.LampStatus == LampStatus.SlaveFailure ? Yes : No);
            _export.Append("</TableRowGroup></Table></Section>");
            getGroupsInfo(address);
        }

        private void AddRow(string key, string value)
        {
            // Labels are looked up by key in the localized messages and end with a colon.
            _export.Append("<TableRow><TableCell><Paragraph>" + LocalizableStrings.Messages[key] + ":</Paragraph></TableCell>");
            _export.Append("<TableCell><Paragraph>" + value + "</Paragraph></TableCell></TableRow>");
        }

        protected override void GetGroupsListHeader(Action getGroupInfo)
        {
            _export.Append("<Section FontSize=\"" + 13 + "\">");
            _export.Append("<Paragraph Margin=\"" + DaliExportToRtfViewModel.ParagraphForGroupTable + "\">" + LocalizableStrings.Messages["Groups"] + ":</Paragraph>");
            // The group tables written by the callback sit inside this section, after the heading.
            getGroupInfo();
            _export.Append("</Section>");
        }

        protected override void GetInfoForUnassignedAddress()
        {
            _export.Append("<Paragraph Margin=\"" + DaliExportToRtfViewModel.SpaceAfterTitle + "\"/>");
        }

        protected override void GetGroupInfo(DaliGroupViewModel group)
        {
            _export.Append("<Table Margin=\"" + DaliExportToRtfViewModel.GroupTable + "\">");
            _export.Append("<Table.Columns><TableColumn Width=\"" + _groupTableWidth + "\" /><TableColumn Width=\"300\" /></Table.Columns>");
            _export.Append("<TableRowGroup><TableRow />");
            _export.Append("<TableRow><TableCell><Paragraph>" + LocalizableStrings.Messages["GroupKNXNumber"] + ":</Paragraph></TableCell>");
            _export.Append("<TableCell><Paragraph>" + (group.Id + 1).ToString(CultureInfo.InvariantCulture) + "</Paragraph></TableCell></TableRow>");
            _export.Append("<TableRow><TableCell><Paragraph>" + LocalizableStrings.Messages["GroupKNXName"] + ":</Paragraph></TableCell>");
            // The extra empty paragraph after the caption leaves a gap before the next group
            // table.
            _export.Append("<TableCell><Paragraph>" + System.Security.SecurityElement.Escape(group.FullCaption) + "</Paragraph><Paragraph></Paragraph></TableCell></TableRow></TableRowGroup></Table>");
        }
    }
}
