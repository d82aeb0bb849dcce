/*
 * Builds XAML flow-document markup for ballast groups, all appended to one StringBuilder. Export
 * writes a horizontal rule and then, for each group, a bold heading, a two-column table with the
 * group's caption and, when the group has addresses, a "Ballasts" paragraph followed by one small
 * table per address. Every helper appends to the shared builder in call order, so the open and
 * close tags of each section only balance if PrepareGroup, PrepareGroupInfoTable and the address
 * steps run in exactly this sequence. Export returns that same builder, and further calls keep
 * appending to it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.ViewModels.Dali.Export
{
	public class DaliExportToRtfGroups
	{
		private readonly DaliAddressesAndGroupsViewModel _data;
		private readonly StringBuilder _groupExport = new StringBuilder();
		public DaliExportToRtfGroups(DaliAddressesAndGroupsViewModel data) { _data = data; }

		public StringBuilder Export(string infoGroupTableWidth, string groupGroupTableWidth)
		{
			_groupExport.Append("<Paragraph><Line Stretch=\"Fill\" Stroke=\"Black\" X2=\"1\"/></Paragraph>");

			_data.Groups.ForEach(
				i => GetGroupsInfo(i, infoGroupTableWidth, groupGroupTableWidth));

			return _groupExport;
		}

		private void GetGroupsInfo(DaliGroupViewModel group, string infoTableWidth, string groupTableWidth)
		{
			PrepareGroup();
			PrepareGroupInfoTable(group, infoTableWidth);

			// A group without addresses has already had its Section closed by
			// PrepareGroupInfoTable, so returning here leaves the markup balanced.
			if (!group.Addresses.Any())
				return;

			PrepareAddresses();
			group.Addresses.ToList().ForEach(i => GetAddressInfo(i, groupTableWidth));
			// The closing tag ends the Section opened in PrepareGroup; together with the empty
			// Section element it mirrors the empty row that groups without addresses get.
			_groupExport.Append("<Section/></Section>");
		}

		/// <summary>
		/// i is a zero-based address, shown one-based: address 0 prints "1". Invariant culture
		/// keeps the digits free of locale formatting.
		/// </summary>
		private void GetAddressInfo(int i, string groupTableWidth)
		{
			_groupExport.Append("<Table Margin=\"" + DaliExportToRtfViewModel.GroupTable + "\">");
			_groupExport.Append(
				"<Table.Columns><TableColumn Width=\"" + groupTableWidth + "\" /><TableColumn Width=\"30\" /></Table.Columns>");
			_groupExport.Append("<TableRowGroup><TableRow />");
			_groupExport.Append(
				"<TableRow>" +
				"<TableCell>" +
				"<Paragraph>" + Extension.DALI.Localization.LocalizableStrings.Messages["BallastKNXNumber"] + ":</Paragraph></TableCell>");
			_groupExport.Append(
				"<TableCell><Paragraph>" + (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + "</Paragraph>" +
				"</TableCell></TableRow></TableRowGroup></Table>");
		}

		private void PrepareGroup()
		{
			_groupExport.Append("<Section FontSize=\"13\">");
			_groupExport.Append(
				"<Paragraph Margin=\"" + DaliExportToRtfViewModel.NameParagraphInfoTable + "\" FontWeight=\"Bold\">" +
				Extension.DALI.Localization.LocalizableStrings.Messages["GroupCapitalLetter"] + "</Paragraph>");
		}

		private void PrepareGroupInfoTable(DaliGroupViewModel group, string infoTableWidth)
		{
			_groupExport.Append("<Table Margin=\"0,0,0,0\">");
			_groupExport.Append(
				"<Table.Columns><TableColumn Width=\"" + infoTableWidth + "\" /><TableColumn Width=\"300\" /></Table.Columns>");
			_groupExport.Append("<TableRowGroup><TableRow/>");
			_groupExport.Append(
				"<TableRow>" +
				"<TableCell>" +
				"<Paragraph>" + Extension.DALI.Localization.LocalizableStrings.Messages["KNXName"] + ":</Paragraph></TableCell>");
			_groupExport.Append(
				"<TableCell>" +
				"<Paragraph>" + System.Security.SecurityElement.Escape(group.FullCaption) + "</Paragraph></TableCell></TableRow>");

			// With no addresses this branch adds an empty row and closes the table and the group's
			// Section. Otherwise only the table is closed and the Section stays open for the
			// address tables.
			_groupExport.Append(!group.Addresses.Any()
				? "<TableRow><TableCell><Paragraph></Paragraph></TableCell></TableRow></TableRowGroup></Table></Section>"
				: "</TableRowGroup></Table>");
		}

		private void PrepareAddresses()
		{
			_groupExport.Append(
				"<Paragraph Margin=\"" + DaliExportToRtfViewModel.ParagraphForGroupTable + "\">" +
				Extension.DALI.Localization.LocalizableStrings.Messages["Ballasts"] + ":</Paragraph>");
		}
	}
}
