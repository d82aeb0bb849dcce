/*
 * Writes the same per-output report as the spreadsheet generator, but to a plain text file whose
 * columns are aligned with spaces. GenerateReport creates a "reports" folder beside the running
 * assembly and writes the file there. It gives the stored output name a .txt extension, then
 * writes the device name and, for each output, a separator line, the ballast table and the group
 * table. The render methods write straight to the shared StreamWriter in call order, so the order
 * of the calls decides the layout.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Extension.DALI.Reports.Generators
{
    public class TxtReportGenerator : ReportGeneratorBase
    {
        #region Constants

        /// <summary>
        /// Width of the first column and of the group column. PadRight only adds spaces and never
        /// cuts text, so a value longer than this pushes the next column to the right.
        /// </summary>
        private const int ItemNumberAndNameLength = 25;

        #endregion

        #region Constructors

        public TxtReportGenerator(ICommunicationControllerService communicationControllerService,
            string outputFileName) : base(communicationControllerService, outputFileName)
        {
        }

        #endregion

        #region Public functionality

        public override string GenerateReport(LightDeviceDescription lightDeviceDescription,
            IDaliItemsDataManager daliItemsDataManager)
        {
            // The folder is resolved next to the executing assembly, not the working directory,
            // and is created on first use.
            var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "reports");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The changed name is stored back into the base class property, so it stays in effect
            // after this call returns.
            OutputFileName = Path.ChangeExtension(OutputFileName, "txt");
            var outputFilePath = Path.Combine(path, OutputFileName);
            // File.CreateText replaces any existing report of the same name.
            using (var sw = File.CreateText(outputFilePath))
            {
                // The appended NewLine plus WriteLine's own line break leave one blank line after
                // the device name.
                sw.WriteLine($"{lightDeviceDescription.DeviceName}" + Environment.NewLine);
                // Each output is framed by a separator line, and one more separator after the loop
                // closes the last output.
                for (var outputInex = 0; outputInex < lightDeviceDescription.DaliParams.NumberOfOutputs; outputInex++)
                {
                    sw.WriteLine("------------------------------------------------------------------------------" + Environment.NewLine);
                    RenderEvgHeader((byte)outputInex, sw);
                    RenderSlaves((byte)outputInex, daliItemsDataManager, sw);
                    sw.WriteLine();
                    sw.WriteLine();
                    RenderGroupHeader(sw);
                    RenderGroups((byte)outputInex, daliItemsDataManager, sw);
                    sw.WriteLine();
                }

                sw.WriteLine("------------------------------------------------------------------------------");
            }

            return outputFilePath;
        }

        #endregion

        #region Render report

        private void RenderEvgHeader(byte channel, StreamWriter sw)
        {
            // The title line is followed by a blank line. The headings are then written on one
            // line, padded to the column width, with two line breaks after them.
            sw.WriteLine(
                $"{LocalizableStrings.Messages["Output"]} {'A'.Offset(channel)}" + Environment.NewLine);
            sw.Write($"{LocalizableStrings.Messages["EvgInformation"].ToString().PadRight(ItemNumberAndNameLength)}");
            sw.Write($"{LocalizableStrings.Messages["GroupAssignment"].ToString().PadRight(ItemNumberAndNameLength)}");
            sw.Write($"{LocalizableStrings.Messages["DeviceType"]}");
            sw.WriteLine();
            sw.WriteLine();
        }

        /// <summary>
        /// Group heading line: "GroupInformation" and "EvgAssignment" padded to the column width,
        /// followed by a blank line.
        /// </summary>
        private void RenderGroupHeader(StreamWriter sw)
        {
            sw.Write($"{LocalizableStrings.Messages["GroupInformation"].ToString().PadRight(ItemNumberAndNameLength)}");
            sw.Write($"{LocalizableStrings.Messages["EvgAssignment"].ToString().PadRight(ItemNumberAndNameLength)}");
            sw.WriteLine();
            sw.WriteLine();
        }

        /// <summary>
        /// One line per enabled ballast. Unlike the spreadsheet, a missing emergency capability is
        /// written as an empty string, while a missing group is still written as "-".
        /// </summary>
        private void RenderSlaves(byte channel, IDaliItemsDataManager daliItemsDataManager, StreamWriter sw)
        {
            var enabledDevices = daliItemsDataManager.GetEnabledSlaves(channel);
            foreach (var enabledDevice in enabledDevices)
            {
                Group groupIndex;
                string groupName = "-";
                if (daliItemsDataManager.CheckIfDeviceIsInGroup(channel, enabledDevice, out groupIndex))
                {
                    daliItemsDataManager.TyrGetName(channel, groupIndex.Number, GroupOrDevice.Group, out string groupInName);
                    groupName = $"{groupIndex.Number + 1} ({groupInName})";
                }

                daliItemsDataManager.TyrGetName(channel, enabledDevice, GroupOrDevice.Device, out string name);
                var emergency = string.Empty;
                if (daliItemsDataManager.CheckIfDeviceHasEmergencyCapabilities(channel, enabledDevice))
                {
                    emergency = LocalizableStrings.Messages["Emergency"].ToString();
                }

                // "EVG1 (Hall)" (11 characters) is padded to 25. Adding "3 (Floor)" makes 34
                // characters, which is padded to 50, so the emergency text starts at column 51.
                var evgNumberAndName = $"EVG{enabledDevice + 1} ({name})".PadRight(ItemNumberAndNameLength);
                sw.WriteLine($"{evgNumberAndName}{groupName}".PadRight(50) + $"{emergency}");
            }
        }

        private void RenderGroups(byte channel, IDaliItemsDataManager daliItemsDataManager, StreamWriter sw)
        {
            var enabledGroups = daliItemsDataManager.GetEnabledGroups(channel);
            foreach (var enabledGroup in enabledGroups)
            {
                daliItemsDataManager.TyrGetName(channel, enabledGroup.Number, GroupOrDevice.Group, out string groupName);

                // Members {0, 4} give "EVG1, EVG5", written right after the group label padded to
                // 25 characters. A group with no members gives a line with just the label.
                var slaveList = string.Empty;
                if (enabledGroup.Slaves.Any())
                {
                    slaveList = $"{string.Join(", ", enabledGroup.Slaves.Select(s => $"EVG{s + 1}"))}";
                }

                var groupNumberAndName =
                    $"{LocalizableStrings.Messages["Group2"]} {enabledGroup.Number + 1} ({groupName})".PadRight(
                        ItemNumberAndNameLength);
                sw.WriteLine(groupNumberAndName + slaveList);
            }
        }

        #endregion
    }
}
