/*
 * Builds the HTML report. GenerateReport loads an HTML template and an assets text from embedded
 * resources, replaces their placeholders with generated markup and writes the result into a
 * reports folder beside the assembly. The markup opens with the device name and individual
 * address, then adds, per output channel, a devices table and a groups table read from the data
 * manager's cached state. Names come only from that cache, and each name is HTML-encoded before it
 * enters the markup.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using lanleLor.Base.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.Localization;
using Extension.DALI.Interfaces;
using lanleLor.Base;

namespace Extension.DALI.Reports.Generators
{
    public class HtmlReportGenerator : ReportGeneratorBase
    {
        private readonly string _outputFileName;


        public HtmlReportGenerator(ICommunicationControllerService communicationControllerService, string outputFileName) : base(communicationControllerService, outputFileName)
        {
            _outputFileName = outputFileName;
        }


        /// <summary>
        /// Returns the full path of the written file: the output name placed in the reports folder
        /// with its extension changed to html.
        /// </summary>
        public override string GenerateReport(LightDeviceDescription lightDeviceDescription, IDaliItemsDataManager daliItemsDataManager)
        {
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            var dir = Path.Combine(location, "reports");

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            var template = ReadTextTemplate("Extension.DALI.Reports.Generators.DaliReport.html");
            var templateAssets = ReadTextTemplate("Extension.DALI.Reports.Generators.DaliReportAssets.txt");

            // The data is inserted before the assets, and each Replace acts on every occurrence of
            // its marker.
            template = template.Replace("<!--Data-->", GenerateHtml(lightDeviceDescription, daliItemsDataManager));
            template = template.Replace("<!--Assets-->", templateAssets);

            var dstFilePath = Path.ChangeExtension(Path.Combine(dir, _outputFileName), "html");

            // WriteAllText replaces any existing report with the same name.
            File.WriteAllText(dstFilePath, template);

            return dstFilePath;
        }

        private string GenerateHtml(LightDeviceDescription lightDeviceDescription, IDaliItemsDataManager daliItemsDataManager)
        {
            var sb = new StringBuilder();

            sb.Append($"<p><span><strong>{LocalizableStrings.Messages["Device2"]}: </strong>{WebUtility.HtmlEncode(lightDeviceDescription.DeviceName)}</span></p>");
            sb.Append($"<p><span><strong>IA: </strong>{lightDeviceDescription.IndividualAddress}</span></p>");

            // Writes one section per output channel, from 0 to NumberOfOutputs - 1, each with a
            // heading and both tables.
            for (byte ch = 0; ch < lightDeviceDescription.DaliParams.NumberOfOutputs; ch++)
            {
                sb.Append($"<br/><p><span><strong>{LocalizableStrings.Messages["Output"]}: </strong>{lanleLor.Utils.CharUtils.Offset('A', ch)}</span></p>");
                sb.Append(RenderOutputData(ch, daliItemsDataManager));
                sb.Append("<br/><br/>");
            }

            return sb.ToString();
        }

        private string RenderOutputData(byte channel, IDaliItemsDataManager daliItemsDataManager)
        {
            var sb = new StringBuilder();

            // The devices table comes first and the groups table after it. The closing tag
            // appended below follows both.
            RenderDevices(sb, channel, daliItemsDataManager);
            RenderGroups(sb, channel, daliItemsDataManager);

            sb.Append("</table>");

            return sb.ToString();
        }

        private void RenderDevices(StringBuilder sb, byte channel, IDaliItemsDataManager daliItemsDataManager)
        {
            var slaves = daliItemsDataManager.GetEnabledSlaves(channel);

            sb.Append($@"
                <table>
                    <tr>
                        <th colspan=""3"" style=""background: #999999; min-width:200px; text-align:center"">{LocalizableStrings.Messages["Devices"]}</th>
                    </tr>
                
                    <tr>
                        <th style=""background: #BBBBBB; min-width:200px; text-align:center"">{LocalizableStrings.Messages["EvgInformation"]}</th>
                        <th style=""background: #BBBBBB; min-width:200px; text-align:center"">{LocalizableStrings.Messages["GroupAssignment"]}</th>
                        <th style =""background: #BBBBBB; min-width:200px; text-align:center"">{LocalizableStrings.Messages["DeviceType"]}</th>
                    </tr>");
            
            // Writes one row per enabled device, showing its name, its group and whether it is
            // emergency capable.
            foreach (var slave in slaves)
            {
                Group group;

                var groupName = "-";

                // Indexes are shown 1-based. For example, device 0 in group 3 named Hall appears
                // as "EVG1" with group "4 (Hall)".
                if (daliItemsDataManager.CheckIfDeviceIsInGroup(channel, slave, out group))
                {
                    // The return value is ignored. A missing name stays null, HtmlEncode returns
                    // null for it, and the parentheses stay empty.
                    daliItemsDataManager.TyrGetName(channel, group.Number, GroupOrDevice.Group, out var name);

                    groupName = $"{group.Number + 1} ({WebUtility.HtmlEncode(name)})";
                }

                daliItemsDataManager.TyrGetName(channel, slave, GroupOrDevice.Device, out var evg);

                var emergency = string.Empty;

                // The cell shows the emergency label only if the latest emergency response listed
                // this device, and is empty otherwise.
                if (daliItemsDataManager.CheckIfDeviceHasEmergencyCapabilities(channel, slave))
                {
                    emergency = LocalizableStrings.Messages["Emergency"].ToString();
                }

                var eVGName = $"EVG{slave + 1} ({WebUtility.HtmlEncode(evg)})";

                sb.Append($@"<tr>
                    <td>{eVGName}</td>
                    <td>{groupName}</td>
                    <td>{emergency}</td>
                </tr>");
            }
        }

        private void RenderGroups(StringBuilder sb, byte channel, IDaliItemsDataManager daliItemsDataManager)
        {
            var groups = daliItemsDataManager.GetEnabledGroups(channel);

            sb.Append($@"

                <table style=""margin-top: 20px"">
                    <tr>
                        <th colspan=""3"" style=""background: #999999; min-width:200px; text-align:center"">{LocalizableStrings.Messages["Groups"]}</th>
                    </tr>
                
                    <tr>
                        <th style=""background: #BBBBBB; min-width:200px; text-align:center"">{LocalizableStrings.Messages["GroupInformation"]}</th>
                        <th style=""background: #BBBBBB; min-width:200px; text-align:center"">{LocalizableStrings.Messages["EvgAssignment"]}</th>                        
                    </tr>");

            // Writes one row per cached group, listing its members.
            foreach (var groupModel in groups)
            {
                daliItemsDataManager.TyrGetName(channel, groupModel.Number, GroupOrDevice.Group, out var name);

                var values = string.Empty;

                if (groupModel.Slaves.Any())
                {
                    // Member indexes are shown 1-based and joined with commas. For example,
                    // members 0 and 2 give "EVG1, EVG3".
                    values = $"{string.Join(", ", groupModel.Slaves.Select(s => $"EVG{s + 1}"))}";
                }

                // Shows the localized group label followed by the 1-based group number, so group
                // index 3 appears as 4.
                var gName = $"{LocalizableStrings.Messages["Group2"]} {groupModel.Number + 1} ({WebUtility.HtmlEncode(name)})";

                sb.Append("<tr>");
                sb.Append($"<td>{gName}</td>");
                sb.Append($"<td>{values}</td>");
                sb.Append($"</tr>");
            }

            sb.Append($"</table>");
        }
    }
}
