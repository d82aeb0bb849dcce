/*
 * Writes the HTML report. An embedded page template gets the generated device tables in place of
 * its <!--Data--> marker and an embedded asset text in place of <!--Assets-->. The result is saved
 * as an .html file in the reports folder beside the running assembly. For each output it emits a
 * heading, a table of ballasts sorted by address with their group and device type, and a table of
 * active groups with their ballast numbers. It reads the device state as it stands and never
 * checks the cancellation flag while rendering.
 */
using Extension.DALI.Localization;
using Extension.DALI.Devices;
using Extension.DALI.Interfaces;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Reflection;
using lanleLor.Utils;
using System.Linq;
using Extension.DALI.Model;

namespace Extension.Dali.Reports.Generators
{
    public class HtmlReportGenerator : ReportGeneratorBase
    {
        /// <summary>
        /// Kept apart from the base OutputFileName; only this copy is used to build the saved
        /// file's path.
        /// </summary>
        private readonly string _outputFileName;

        public HtmlReportGenerator(string outputFileName) : base(outputFileName)
        {
            _outputFileName = outputFileName;
            ReportGeneratorType = "HTML";
        }

        public HtmlReportGenerator(string outputFileName, bool isB2BBranding) : this(outputFileName)
        {
            IsB2BBranding = isB2BBranding;
        }

        /// <summary>
        /// Set when the report is made under the B2B branding.
        /// </summary>
        public bool IsB2BBranding { get; }

        #region Public methods
        /// <summary>
        /// Generates the reports and outputs the resulting file path.
        /// </summary>
        /// <returns></returns>
        public override string GenerateReport(IReportableDaliDevice daliDevice, ILocalizedStringProvider localizedStringProvider, string reportsFolder)
        {
            // before we generate, reset the cancellation token
            IsCancelled = false;

            // the reports folder is the one the caller names (under the running binary)
            if (!Directory.Exists(reportsFolder))
                Directory.CreateDirectory(reportsFolder);

            var template = ReadTextTemplate("Extension.DALI.Reports.Generators.DaliReport.html");
            var assets = ReadTextTemplate("Extension.DALI.Reports.Generators.DaliReportAssets.txt");

            // Replace substitutes every occurrence of the marker. A template without the marker
            // passes through unchanged.
            template = template.Replace("<!--Data-->", GenerateHtml(daliDevice));
            template = template.Replace("<!--Assets-->", assets);

            // The name is joined to the folder and its extension is forced to html, so "Site.txt"
            // becomes reports\Site.html. WriteAllText overwrites any existing file.
            var fileLocation = Path.ChangeExtension(Path.Combine(reportsFolder, _outputFileName), "html");
            File.WriteAllText(fileLocation, template);

            return fileLocation;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Generates HTML of the Report
        /// </summary>
        /// <returns></returns>
        private string GenerateHtml(IReportableDaliDevice daliDevice)
        {
            StringBuilder outputSb = new StringBuilder();
            // The device name is HTML-encoded, while the localized labels and the individual
            // address are inserted as they are.
            outputSb.Append($"<p><span><strong>{LocalizableStrings.Messages["Device2"]}: </strong>{WebUtility.HtmlEncode(daliDevice.DeviceName)}</span></p>");
            outputSb.Append($"<p><span><strong>{LocalizableStrings.Messages["KnxAddress"]}: </strong>{daliDevice.IndividualAddress}</span></p>");

            // Each output gets one heading, a device table and a group table, followed by four
            // line breaks.
            for (byte channel = 0; channel < daliDevice.NumberOfDaliOutputs; channel++)
            {
                outputSb.Append($"<br/><p><span><strong>{LocalizableStrings.Messages["Output"]}: </strong>{'A'.Offset(channel)}</span></p>");
                outputSb.Append(RenderOutputData(channel, daliDevice));

                outputSb.Append($"<br/><br/><br/><br/>");
            }

            return outputSb.ToString();
        }

        /// <summary>
        /// Renders Html representation of one output
        /// </summary>
        /// <param name="channel">which channel of report to render</param>
        /// <returns></returns>
        private string RenderOutputData(byte channel, IReportableDaliDevice daliDevice)
        {
            StringBuilder outputSb = new StringBuilder();

            RenderDevices(outputSb, channel, daliDevice);
            RenderGroups(outputSb, channel, daliDevice);

            outputSb.Append("</table>");

            return outputSb.ToString();
        }

        /// <summary>
        /// Renders devices
        /// </summary>
        /// <param name="sb">Output StringBuilder</param>
        /// <param name="channel">Which channel of report to render</param>
        /// <returns></returns>
        private void RenderDevices(StringBuilder sb, byte channel, IReportableDaliDevice daliDevice)
        {
            // Configured and failed addresses are merged, de-duplicated and sorted, so each
            // ballast appears once in ascending address order, failed ones included.
            var allSlaves = daliDevice.Outputs.ElementAt(channel).UsedAddresses.UsedDevicesIds
                                    .Concat(daliDevice.Outputs.ElementAt(channel).SlaveFailures.UsedDevicesIds).Distinct();
            var allSlavesOrdered = allSlaves.OrderBy(i => i);

            sb.Append($@"
                <table>
                    <tr>
                        <th colspan=""3"" style=""background: #999999; min-width:200px; text-align:left"">{LocalizableStrings.Messages["Devices"]}</th>
                    </tr>
                
                    <tr>
                        <th style=""background: #BBBBBB; min-width:350px; text-align:left"">{LocalizableStrings.Messages["EvgInformation"]}</th>
                        <th style=""background: #BBBBBB; min-width:350px; text-align:left"">{LocalizableStrings.Messages["GroupAssignment"]}</th>
                        <th style =""background: #BBBBBB; min-width:200px; text-align:left"">Device Type</th>
                    </tr>");

            foreach (int slawe in allSlavesOrdered)
            {
                byte index = (byte)slawe;

                string assignedGroup = "-";
                // Only the single group returned through the out parameter is shown. For example,
                // GroupIndex 2 named Hall shows as "3 (Hall)", and an unassigned ballast keeps
                // "-".
                if (daliDevice.CheckIfDeviceIsAssignedToSomeGroup(channel, index, out DaliGroup group))
                {
                    assignedGroup = $"{group.GroupIndex + 1} ({WebUtility.HtmlEncode(group.GroupConfiguration.Name)})";
                }

                // Stays DT 0 unless CheckIfDeviceIsEmergencyDeviceDiscoveredInRuntime returns true
                // for this ballast, which switches it to DT 1.
                var detectedDeviceType = "DALI DT 0";
                if (daliDevice.CheckIfDeviceIsEmergencyDeviceDiscoveredInRuntime(channel, index))
                {
                    detectedDeviceType = "DALI DT 1";
                }

                // Addresses are 0-based but shown 1-based, so index 0 becomes "EVG1 (name)". The
                // device's name text is HTML-encoded.
                var name = $"EVG{index + 1} ({WebUtility.HtmlEncode(daliDevice.GetName(channel, index, GroupOrDevice.Device, false, false))})";

                // Plain concatenation is used here because the name and group texts were already
                // encoded above and the device type is a fixed string.
                sb.Append(@"<tr>
                    <td>" + name + @"</td>
                    <td>" + assignedGroup + @"</td>
                    <td>" + detectedDeviceType + @"</td>
                </tr>");
            }
        }

        /// <summary>
        /// Renders groups
        /// </summary>
        /// <param name="sb">Output StringBuilder</param>
        /// <param name="channel">Which channel of report to render</param>
        /// <returns></returns>
        private void RenderGroups(StringBuilder sb, byte channel, IReportableDaliDevice daliDevice)
        {
            sb.Append($@"

                <table style=""margin-top: 20px"">
                    <tr>
                        <th colspan=""3"" style=""background: #999999; min-width:200px; text-align:left"">{LocalizableStrings.Messages["Groups"]}</th>
                    </tr>
                
                    <tr>
                        <th style=""background: #BBBBBB; min-width:350px; text-align:left"">{LocalizableStrings.Messages["GroupInformation"]}</th>
                        <th style=""background: #BBBBBB; min-width:550px; max-width:550px; text-align:left"">{LocalizableStrings.Messages["EvgAssignment"]}</th>                        
                    </tr>");

            // Inactive groups are left out entirely; the remaining groups keep the order of
            // DaliGroups.
            foreach (var group in daliDevice.Outputs.ElementAt(channel).DaliGroups.Where(dg => dg.IsActive))
            {
                string assignedEvgs = string.Empty;
                if (group.Slaves.Any())
                {
                    // Addresses become 1-based labels, so slaves 0 and 4 give "EVG1, EVG5". A
                    // group without ballasts gets an empty cell.
                    assignedEvgs = string.Join(", ", group.Slaves.Select(s => $"EVG{s + 1}"));
                }

                var groupName = $"{LocalizableStrings.Messages["Group2"]} {group.GroupIndex + 1} ({WebUtility.HtmlEncode(group.GroupConfiguration.Name)})";

                sb.Append(@"<tr>");
                sb.Append("<td>" + groupName + "</td>");
                sb.Append("<td style=\"max-width:550px; word-wrap: break-word\">" + assignedEvgs + "</td>");
                sb.Append("</tr>");
            }

            sb.Append(@"</table>");
        }
        #endregion
    }
}
