/*
 * Builds a spreadsheet report from an embedded template, with one worksheet per gateway output.
 * GenerateReport gets the output file path from the base class's ExtractTemplateToFile, opens that
 * file for editing, and fills worksheet N with the data for output N. Each sheet holds the device
 * name, then the ballast table, then the group table. A single row counter is passed by reference
 * through the render methods, so each block starts where the previous one ended. Every call reads
 * from the IDaliItemsDataManager passed in, and the document is saved once, after all outputs are
 * written.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;
using System.Linq;
using Extension.DALI.Interfaces;
using Group = Extension.DALI.Model.Group;

namespace Extension.DALI.Reports.Generators
{
    public class XlsReportGenerator : ReportGeneratorBase
    {
        /// <summary>
        /// Held separately and passed to ExtractTemplateToFile as the name of the file to create.
        /// </summary>
        private readonly string _outputFileName;

        public XlsReportGenerator(ICommunicationControllerService communicationControllerService, string outputFileName) : base(communicationControllerService, outputFileName)
        {
            _outputFileName = outputFileName;
        }

        #region Setup spreadsheet

        /// <summary>
        /// Sets the first three columns (A to C) of the given sheet to the same width, so the
        /// ballast, group and emergency texts have room.
        /// </summary>
        private static void SetupColumns(SpreadsheetDocument document, int sheetIndex)
        {
            var ws = document.GetWorksheet(sheetIndex);
            ws.SetColumnWidth(0, 50);
            ws.SetColumnWidth(1, 50);
            ws.SetColumnWidth(2, 50);
        }

        #endregion

        #region Public functionality

        /// <summary>
        /// Returns the path of the written file. Outputs are numbered from zero, and each one
        /// writes to the worksheet with the same index, so the template must already hold a sheet
        /// for every output.
        /// </summary>
        public override string GenerateReport(LightDeviceDescription lightDeviceDescription,
            IDaliItemsDataManager daliItemsDataManager)
        {
            var outputFilePath = ExtractTemplateToFile("Extension.DALI.Reports.Generators.Template.xlsx", _outputFileName, "xlsx");
            using (var document = SpreadsheetDocument.Open(outputFilePath, true))
            {
                // The byte counter matches the byte channel parameter that the data manager and
                // render methods expect.
                for (byte outputIndex = 0; outputIndex < lightDeviceDescription.DaliParams.NumberOfOutputs; outputIndex++)
                {
                    document.SetSheetName(outputIndex, $"Output {'A'.Offset(outputIndex)}");
                    SetupColumns(document, outputIndex);
                    // The device name goes in cell A1 of every sheet, so each sheet can be printed
                    // on its own.
                    document.SetCellValue("A", 1u, lightDeviceDescription.DeviceName, true, outputIndex);

                    // Row 2 is left blank. Row 3 holds the output title, row 4 the column
                    // headings, and ballasts start at row 5. With two ballasts, they use rows 5
                    // and 6, the counter becomes 7, the increment below skips to 8 for the group
                    // heading, and groups start at row 9.
                    byte rowIndex = 3;
                    RenderEvgHeader(outputIndex, document, ref rowIndex);
                    RenderSlaves(outputIndex, daliItemsDataManager, document, ref rowIndex);
                    rowIndex++;
                    RenderGroupHeader(outputIndex, document, ref rowIndex);
                    RenderGroups(outputIndex, daliItemsDataManager, document, ref rowIndex);
                }

                document.Save();
            }

            return outputFilePath;
        }

        #endregion

        #region Render report

        /// <summary>
        /// Writes two rows, the output title and then the three column headings in bold, and leaves
        /// rowIndex on the first data row.
        /// </summary>
        private void RenderEvgHeader(byte channel, SpreadsheetDocument document, ref byte rowIndex)
        {
            document.SetCellValue("A", rowIndex,
                $"{LocalizableStrings.Messages["Output"]} {'A'.Offset(channel)}", true, channel);
            rowIndex++;
            document.SetCellValue("A", rowIndex, $"{LocalizableStrings.Messages["EvgInformation"]}", true, channel);
            document.SetCellValue("B", rowIndex, $"{LocalizableStrings.Messages["GroupAssignment"]}", true, channel);
            document.SetCellValue("C", rowIndex, $"{LocalizableStrings.Messages["DeviceType"]}", true, channel);
            rowIndex++;
        }

        private void RenderGroupHeader(byte channel, SpreadsheetDocument document, ref byte rowIndex)
        {
            document.SetCellValue("A", rowIndex, $"{LocalizableStrings.Messages["GroupInformation"]}", true, channel);
            document.SetCellValue("B", rowIndex, $"{LocalizableStrings.Messages["EvgAssignment"]}", true, channel);
            rowIndex++;
        }

        /// <summary>
        /// Writes one row per enabled ballast: number and name, group, and emergency capability.
        /// The group and emergency columns hold "-" when they don't apply. startRow ends one row
        /// past the last ballast.
        /// </summary>
        private void RenderSlaves(byte channel, IDaliItemsDataManager daliItemsDataManager, SpreadsheetDocument document, ref byte startRow)
        {
            var enabledDevices = daliItemsDataManager.GetEnabledSlaves(channel);
            foreach (var enabledDevice in enabledDevices)
            {
                Group groupIndex;
                string groupName = "-";
                // Only the group returned through groupIndex is shown. Numbers are shown
                // one-based, so group Number 2 named "Floor" appears as "3 (Floor)".
                if (daliItemsDataManager.CheckIfDeviceIsInGroup(channel, enabledDevice, out groupIndex))
                {
                    daliItemsDataManager.TyrGetName(channel, groupIndex.Number, GroupOrDevice.Group, out string groupInName);
                    groupName = $"{groupIndex.Number + 1} ({groupInName})";
                }

                daliItemsDataManager.TyrGetName(channel, enabledDevice, GroupOrDevice.Device, out string name);
                var emergency = "-";
                if (daliItemsDataManager.CheckIfDeviceHasEmergencyCapabilities(channel, enabledDevice))
                {
                    emergency = LocalizableStrings.Messages["Emergency"].ToString();
                }

                // Ballast index 0 named "Hall" becomes "EVG1 (Hall)".
                var evgNumberAndName = $"EVG{enabledDevice + 1} ({name})";
                document.SetCellValue("A", startRow, evgNumberAndName, false, channel);
                document.SetCellValue("B", startRow, groupName, false, channel);
                document.SetCellValue("C", startRow, emergency, false, channel);
                startRow++;
            }
        }

        /// <summary>
        /// Writes one row per enabled group: the localized group label with its one-based number
        /// and name in column A, and its members in column B.
        /// </summary>
        private void RenderGroups(byte channel, IDaliItemsDataManager daliItemsDataManager, SpreadsheetDocument document, ref byte startRow)
        {
            var enabledGroups = daliItemsDataManager.GetEnabledGroups(channel);
            foreach (var enabledGroup in enabledGroups)
            {
                daliItemsDataManager.TyrGetName(channel, enabledGroup.Number, GroupOrDevice.Group, out string groupName);

                var slaveList = string.Empty;
                // A group with no members leaves column B empty. Members {0, 4} become "EVG1,
                // EVG5".
                if (enabledGroup.Slaves.Any())
                {
                    slaveList = $"{string.Join(", ", enabledGroup.Slaves.Select(s => $"EVG{s + 1}"))}";
                }

                var groupNumberAndName =
                    $"{LocalizableStrings.Messages["Group2"]} {enabledGroup.Number + 1} ({groupName})";
                document.SetCellValue("A", startRow, groupNumberAndName, false, channel);
                document.SetCellValue("B", startRow, slaveList, false, channel);
                startRow++;
            }
        }

        #endregion
    }
}
