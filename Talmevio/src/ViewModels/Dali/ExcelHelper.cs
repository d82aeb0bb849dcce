/*
 * Writes a spreadsheet line by line. CreateSpreadsheet opens a workbook, runs the caller's action
 * and closes the file. Inside that action, each AddWorksheet call adds a sheet, resets the line
 * counter to 1 and runs a nested action whose WriteLn calls fill consecutive rows. The current
 * worksheet and line are shared fields, so WriteLn only works inside an AddWorksheet action.
 */
using System;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using lanleLor.Base.Interfaces;

namespace lanleLor.Talmevio.ViewModels.Dali
{
    internal class ExcelHelper
    {
        private readonly IMessageBoxService _messageBox;
        private Worksheet _worksheet;
        private SpreadsheetDocument _spreadsheet;
        private uint _currentLine = 1;

        public ExcelHelper(IMessageBoxService messageBox)
        {
            _messageBox = messageBox;
        }

        public void CreateSpreadsheet(string fileName, Action action)
        {
            try
            {
                _spreadsheet = Excel.CreateWorkbook(fileName);
            }
            catch (Exception ex)
            {
                // If the file cannot be created, the error is shown and the action never runs.
                _messageBox.ShowError(ex.Message, string.Empty, true);
                return;
            }
            action.Invoke();
            _spreadsheet.Close();
        }

        public void AddWorksheet(string spreadsheetName, Action action)
        {
            _worksheet = Excel.AddWorksheet(_spreadsheet, spreadsheetName);
            _currentLine = 1;
            action.Invoke();
            // Width is set after the action because SetColumnWidth only finds column 1 once a cell
            // has been written there.
            Excel.SetColumnWidth(_worksheet, 1, 35);
            _worksheet.Save();
        }

        public void WriteLn(string stringValue)
        {
            Excel.SetCellValue(_worksheet, 1, _currentLine++, stringValue);
        }

        public void WriteLn()
        {
            _currentLine++;
        }

        public void WriteLn(string val1, string val2)
        {
            Excel.SetCellValue(_worksheet, 1, _currentLine, val1);
            Excel.SetCellValue(_worksheet, 2, _currentLine, val2);
            _currentLine++;
        }

        public void WriteLn(string val1, int val2)
        {
            Excel.SetCellValue(_worksheet, 1, _currentLine, val1);
            Excel.SetCellValue(_worksheet, 2, _currentLine, val2);
            _currentLine++;
        }

        /// <summary>
        /// A second argument of type int selects the two-column overload above. Only a uint selects
        /// this one, which writes into the given column and advances the line.
        /// </summary>
        public void WriteLn(string stringValue, uint columnIndex)
        {
            Excel.SetCellValue(_worksheet, columnIndex, _currentLine++, stringValue);
        }
    }
}
