/*
 * Writes the plain-text report as a fixed-width table in a .txt file under the reports folder
 * beside the running assembly. After a localized first line, the device name and the individual
 * address, each output gets two sections: ballasts with their group and device type, then active
 * groups with their assigned ballasts. Columns are aligned by padding to 60 characters.
 * JoinInMultiline wraps long ballast lists and indents the continuation lines so they stay under
 * the assignment column. Device text is written without escaping.
 */
using Extension.DALI.Localization;
using Extension.DALI.Devices;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using lanleLor.Utils;

namespace Extension.Dali.Reports.Generators
{
    public class TxtReportGenerator : ReportGeneratorBase
    {
        #region Constants
        /// <summary>
        /// Width of the first column in both sections. PadRight never truncates, so a longer entry
        /// pushes the following columns to the right.
        /// </summary>
        private const int ItemNumberAndNameLength = 60;

        /// <summary>
        /// Doubled, it marks where the ballast row's device type column starts (120). It is also
        /// the indent of wrapped group lines, which equals the first column's width.
        /// </summary>
        private const int AssignmentLength = 60;
        #endregion


        #region Constructors

        public TxtReportGenerator(string outputFileName) : base(outputFileName)
        {
            ReportGeneratorType = "TXT";
        }

        #endregion


        #region Methods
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


            // text based reports can be generated quite easily
            OutputFileName = Path.ChangeExtension(OutputFileName, "txt");
            // OutputFileName now carries a .txt extension, so "Site" or "Site.html" becomes
            // "Site.txt", and repeated calls leave it stable.
            string fileName = Path.Combine(reportsFolder, OutputFileName);
            // CreateText overwrites any existing file. The using block closes it even if rendering
            // throws.
            using (var tw = File.CreateText(fileName))
            {
                tw.WriteLine(LocalizableStrings.Messages["ConstWidthFont"]);
                tw.WriteLine(daliDevice.DeviceName + Environment.NewLine);
                tw.WriteLine($"{LocalizableStrings.Messages["KnxAddress"]}:{daliDevice.IndividualAddress}{Environment.NewLine}");

                // Each output is preceded by a dashed separator, and one more separator closes the
                // file after the last output.
                for (int channel = 0; channel < daliDevice.NumberOfDaliOutputs; channel++)
                {
                    tw.WriteLine("-----------------------------------------------------------------------------------------------------------------------------------" + Environment.NewLine);
                    RenderEvgHeader((byte)channel, tw);
                    RenderSlaves((byte)channel, daliDevice, tw);

                    tw.WriteLine();
                    tw.WriteLine();

                    RenderGroupHeader(tw);
                    RenderGroups((byte)channel, daliDevice, tw);

                    tw.WriteLine();
                }

                tw.WriteLine("-----------------------------------------------------------------------------------------------------------------------------------");
            }

            return fileName;
        }

        #region Private helper methods
        /// <summary>
        /// Renders only EVG header
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="sw"></param>
        private void RenderEvgHeader(byte channel, StreamWriter sw)
        {
            sw.WriteLine($"{LocalizableStrings.Messages["Output"]} {'A'.Offset(channel)}" + Environment.NewLine);
            // The header titles use the same 60-character padding as the rows so they line up with
            // the data; the third title is not padded.
            sw.Write((LocalizableStrings.Messages["EvgInformation"].ToString().PadRight(ItemNumberAndNameLength)));
            sw.Write((LocalizableStrings.Messages["GroupAssignment"].ToString().PadRight(ItemNumberAndNameLength)));
            sw.Write("Device type");
            sw.WriteLine();
            sw.WriteLine();
        }

        /// <summary>
        /// Renders only group header
        /// </summary>
        /// <param name="sw"></param>
        private void RenderGroupHeader(StreamWriter sw)
        {
            sw.Write(LocalizableStrings.Messages["GroupInformation"].ToString().PadRight(ItemNumberAndNameLength));
            sw.Write(LocalizableStrings.Messages["EvgAssignment"].ToString().PadRight(ItemNumberAndNameLength));
            sw.WriteLine();
            sw.WriteLine();
        }

        /// <summary>
        /// Renders group EVGs
        /// </summary>
        /// <param name="channel">which channel of report to render</param>
        /// <param name="daliDevice">dali device</param>
        /// <param name="sw"></param>
        private void RenderSlaves(byte channel, IReportableDaliDevice daliDevice, StreamWriter sw)
        {
            var allSlaves = daliDevice.Outputs.ElementAt(channel).UsedAddresses.UsedDevicesIds
                 .Concat(daliDevice.Outputs.ElementAt(channel).SlaveFailures.UsedDevicesIds).Distinct();
            var allSlavesOrdered = allSlaves.OrderBy(i => i);

            // The addresses are the merged, de-duplicated and ascending set of configured and
            // failed ballasts, as in the HTML report.
            foreach (int slawe in allSlavesOrdered)
            {
                string assignedGroup = "-";
                if (daliDevice.CheckIfDeviceIsAssignedToSomeGroup(channel, (byte)slawe, out DaliGroup group))
                {
                    assignedGroup = $"{group.GroupIndex + 1} ({group.GroupConfiguration.Name})";
                }

                string detectedDeviceType = string.Empty;
                if (daliDevice.CheckIfDeviceIsEmergencyDeviceDiscoveredInRuntime(channel, (byte)slawe))
                {
                    detectedDeviceType = "DALI DT 1";
                }
                else
                {
                    detectedDeviceType = "DALI DT 0";
                }

                // The name column is padded to 60, so "EVG1 (Hall 1)" (13 characters) is followed
                // by 47 spaces.
                var name = $"EVG{slawe + 1} ({daliDevice.GetName(channel, (byte)slawe, GroupOrDevice.Device, false, false)})".PadRight(ItemNumberAndNameLength);

                // Padding the name and group text together to 120 puts the device type at column
                // 120 whatever the group text's length, unless the first two columns already run
                // longer.
                sw.WriteLine((name + assignedGroup).PadRight(AssignmentLength * 2) + detectedDeviceType);
            }
        }

        /// <summary>
        /// Renders groups
        /// </summary>
        /// <param name="channel">which channel of report to render</param>
        /// <param name="daliDevice">dali device</param>
        /// <param name="sw"></param>
        private void RenderGroups(byte channel, IReportableDaliDevice daliDevice, StreamWriter sw)
        {
            foreach (var group in daliDevice.Outputs.ElementAt(channel).DaliGroups.Where(dg => dg.IsActive))
            {
                string assignedEvgs = string.Empty;
                if (group.Slaves.Any())
                {
                    // Lines wrap at a limit of 50 and continue with an indent of 60. That indent
                    // matches the padded group name, so wrapped ballasts stay under the assignment
                    // column.
                    assignedEvgs = JoinInMultiline(group.Slaves.Select(s => $"EVG{s + 1}"), AssignmentLength - 10, AssignmentLength);
                }
                else
                {
                    // Unlike the HTML report, a group without ballasts shows "-".
                    assignedEvgs = "-";
                }

                var groupName = $"{LocalizableStrings.Messages["Group2"]} {group.GroupIndex + 1} ({group.GroupConfiguration.Name})".PadRight(ItemNumberAndNameLength);

                sw.WriteLine(groupName + assignedEvgs);
            }
        }

        /// <summary>
        /// Helper function to break the lines of EVG names into something readable
        /// </summary>
        private string JoinInMultiline(IEnumerable<string> strings, int maxLineWidth, int padding)
        {
            // Collects finished line pieces. The first piece is not indented because the caller's
            // padded group name already comes before it.
            List<string> pieces = new List<string>();
            string currentPiece = string.Empty;
            bool isFirst = true;
            foreach (var str in strings)
            {
                // Every label gets a trailing ", "; the last separator of each piece is dropped
                // when the piece is closed.
                currentPiece += str + ", ";
                // Once IsBelow no longer holds for the accumulated length, the piece is closed
                // with a newline and a new piece starts.
                if (!currentPiece.Length.IsBelow(maxLineWidth, 3))
                {
                    if (isFirst)
                    {
                        pieces.Add(currentPiece.Remove(currentPiece.Length - 2) + Environment.NewLine);
                    }
                    else
                    {
                        pieces.Add(string.Empty.PadLeft(padding) + currentPiece.Remove(currentPiece.Length - 2) + Environment.NewLine);
                    }

                    isFirst = false;
                    currentPiece = string.Empty;
                }
            }

            // Leftover labels form a last piece with no trailing newline, because the caller's
            // WriteLine ends the row. Empty input returns an empty string.
            if (!string.IsNullOrEmpty(currentPiece))
            {
                if (isFirst)
                    pieces.Add(currentPiece.Remove(currentPiece.Length - 2));
                else
                {
                    pieces.Add(string.Empty.PadLeft(padding) + currentPiece.Remove(currentPiece.Length - 2));
                }
            }

            return string.Join(string.Empty, pieces);
        }
        #endregion
        #endregion
    }
}
