/*
 * Builds .xlsx report files with the Open XML SDK. Excel holds static steps: CreateWorkbook makes
 * the package with its workbook, shared string, sheet list and style parts, AddWorksheet appends a
 * sheet to that package, and SetCellValue places a value at a 1-based column and row. When the
 * row, cell or column entry is missing, SetCellValue creates it in sorted position. ExcelHelper
 * wraps these steps in a line-by-line writer whose nested callbacks fill each sheet from the first
 * row downward, through a shared current worksheet and line counter.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using lanleLor.Base.Interfaces;

namespace Extension.DALI.Reports
{
    public class Excel
    {
        public static SpreadsheetDocument CreateWorkbook(string fileName)
        {
            // The package is opened without autosave, so each part below is saved as soon as it is
            // set. The caller owns the returned document and must dispose it to close the file.
            SpreadsheetDocument spreadsheet = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook, false);

            // Create Workbook and save
            spreadsheet.AddWorkbookPart();
            spreadsheet.WorkbookPart.Workbook = new Workbook();
            spreadsheet.WorkbookPart.Workbook.Save();

            // String Table
            SharedStringTablePart sharedStringPart = spreadsheet.WorkbookPart.AddNewPart<SharedStringTablePart>();
            sharedStringPart.SharedStringTable = new SharedStringTable();
            sharedStringPart.SharedStringTable.Save();

            // AddWorksheet finds this Sheets element with GetFirstChild and appends to it, so it
            // must exist before any sheet is added.
            spreadsheet.WorkbookPart.Workbook.Sheets = new Sheets();
            spreadsheet.WorkbookPart.Workbook.Save();

            // Style
            WorkbookStylesPart workbookStylesPart = spreadsheet.WorkbookPart.AddNewPart<WorkbookStylesPart>();
            workbookStylesPart.Stylesheet = new Stylesheet();
            workbookStylesPart.Stylesheet.Save();

            return spreadsheet;
        }

        public static Worksheet AddWorksheet(SpreadsheetDocument spreadsheet, string name)
        {
            var sheets = spreadsheet.WorkbookPart.Workbook.GetFirstChild<Sheets>();

            WorksheetPart worksheetPart = spreadsheet.WorkbookPart.AddNewPart<WorksheetPart>();
            Worksheet worksheet = new Worksheet(new SheetData());
            worksheetPart.Worksheet = worksheet;
            worksheetPart.Worksheet.Save();

            // SheetId is one more than the number of sheets already listed, so successive calls
            // give 1, 2, 3. Id is the relationship id that links this entry to its new
            // WorksheetPart.
            var sheet = new Sheet()
            {
                Id = spreadsheet.WorkbookPart.GetIdOfPart(worksheetPart),
                SheetId = (uint)(spreadsheet.WorkbookPart.Workbook.Sheets.Count() + 1),
                Name = name
            };

            sheets.Append(sheet);
            spreadsheet.WorkbookPart.Workbook.Save();

            return worksheet;
        }

        /// <summary>
        /// Only resizes an existing Column entry whose Min equals columnIndex; SetCellValue creates
        /// that entry the first time a cell in the column is written. With no Columns element or no
        /// such entry, it changes nothing and returns false.
        /// </summary>
        public static bool SetColumnWidth(Worksheet worksheet, int columnIndex, int width)
        {
            var columns = worksheet.Elements<Columns>().FirstOrDefault();
            var column = columns?.Elements<Column>().FirstOrDefault(item => item.Min == columnIndex);

            if (column == null)
                return false;

            column.Width = width;
            column.CustomWidth = true;
            worksheet.Save();
            return true;
        }

        /// <summary>
        /// Turns a 1-based column number into letters, in base 26 with no zero digit. For 28, the
        /// remainder 27 % 26 = 1 gives B and leaves (28 - 1) / 26 = 1; then the remainder 0 gives A
        /// and leaves 0, so the result is AB. 26 gives Z, and 0 gives an empty string.
        /// </summary>
        public static string ColumnNameFromIndex(uint columnIndex)
        {
            var columnName = "";
            while (columnIndex > 0)
            {
                var remainder = (columnIndex - 1) % 26;
                columnName = Convert.ToChar(65 + remainder).ToString(System.Globalization.CultureInfo.InvariantCulture) + columnName;
                columnIndex = (columnIndex - remainder) / 26;
            }
            return columnName;
        }

        // Sets string value in cell
        public static bool SetCellValue(Worksheet worksheet, uint columnIndex, uint rowIndex, string stringValue, bool save = true)
        {
            // CellValues.String stores the text in the cell itself, not in the shared string
            // table.
            return SetCellValue(worksheet, columnIndex, rowIndex, CellValues.String, stringValue, save);
        }

        // Sets int value in cell
        public static bool SetCellValue(Worksheet worksheet, uint columnIndex, uint rowIndex, int intValue, bool save = true)
        {
            return SetCellValue(worksheet, columnIndex, rowIndex, CellValues.Number, intValue.ToString(System.Globalization.CultureInfo.CurrentCulture), save);
        }

        // Sets cell value
        private static bool SetCellValue(Worksheet worksheet, uint columnIndex, uint rowIndex, CellValues valueType, string value, bool save = true)
        {
            SheetData sheetData = worksheet.GetFirstChild<SheetData>();

            // Find the row it not exists create it
            Row row;
            Row refRow = null;
            if (sheetData.Elements<Row>().Count(item => item.RowIndex == rowIndex) != 0)
            {
                row = sheetData.Elements<Row>().First(item => item.RowIndex == rowIndex);
            }
            else
            {
                row = new Row
                {
                    RowIndex = rowIndex
                };
                for (uint counter = rowIndex - 1; counter > 0; counter--)
                {
                    refRow = sheetData.Elements<Row>().FirstOrDefault(item => item.RowIndex == counter);
                    if (refRow != null)
                        break;
                }
                sheetData.InsertAfter(row, refRow);
            }
            // Find the cell if not exists create it
            var cellAddress = ColumnNameFromIndex(columnIndex) + rowIndex;
            Cell cell;
            Cell refCell = null;

            // A missing Columns element is inserted at the front of the worksheet, ahead of
            // SheetData, as the worksheet schema orders cols before sheetData.
            var columns = worksheet.Elements<Columns>().FirstOrDefault() ?? worksheet.InsertAt(new Columns(), 0);
            if (row.Elements<Cell>().Any(item => item.CellReference.Value == cellAddress))
            {
                cell = row.Elements<Cell>().First(item => item.CellReference.Value == cellAddress);
            }
            else
            {
                for (uint counter = columnIndex - 1; counter > 0; counter--)
                {
                    refCell = row.Elements<Cell>().FirstOrDefault(item => item.CellReference.Value == ColumnNameFromIndex(counter) + rowIndex);
                    if (refCell != null)
                        break;
                }

                cell = new Cell { CellReference = cellAddress };
                row.InsertAfter(cell, refCell);
            }

            // Each written column gets its own single-column entry with a custom width of 9. The
            // entry goes after the nearest lower column entry, so SetColumnWidth can later find
            // and resize it.
            if (!columns.Elements<Column>().Any(item => item.Min == columnIndex))
            {
                Column refCol = null;
                for (var counter = columnIndex - 1; counter > 0; counter--)
                {
                    refCol = columns.Elements<Column>().FirstOrDefault(item => item.Min == counter);
                    if (refCol != null)
                        break;
                }

                var c = new Column { Min = columnIndex, Max = columnIndex, CustomWidth = true, Width = 9 };
                columns.InsertAfter(c, refCol);
            }

            cell.CellValue = new CellValue(value);

            // Date leaves DataType unset; the public overloads only pass String and Number.
            if (valueType != CellValues.Date)
            {
                cell.DataType = new EnumValue<CellValues>(valueType);
            }

            if (save)
            {
                worksheet.Save();
            }
            return true;
        }
    }

    /// <summary>
    /// The calls must nest: AddWorksheet runs inside the CreateSpreadsheet callback and WriteLn
    /// inside the AddWorksheet callback, since each relies on the document or worksheet that the
    /// enclosing call has set.
    /// </summary>
    public class ExcelHelper
    {
        private readonly IMessageBoxService _messageBox;
        private Worksheet _worksheet;
        private SpreadsheetDocument _spreadsheet;
        /// <summary>
        /// Next 1-based row to write; reset to 1 for each new worksheet.
        /// </summary>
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
                // A failure to create the file is shown through the message box service, and the
                // callback is not run.
                _messageBox.ShowError(ex.Message, string.Empty, true);
                return;
            }

            action();
            _spreadsheet.Dispose();
        }

        public void AddWorksheet(string spreadsheetName, Action action)
        {
            _worksheet = Excel.AddWorksheet(_spreadsheet, spreadsheetName);
            _currentLine = 1;
            action();
            // Column 1 is widened to 35 only after the callback, because its column entry exists
            // only once a cell in column 1 has been written. If none was written, the width stays
            // unset.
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
        /// Writes into the given column instead of the first, then moves to the next line.
        /// </summary>
        public void WriteLn(string stringValue, UInt32 columnIndex)
        {
            Excel.SetCellValue(_worksheet, columnIndex, _currentLine++, stringValue);
        }
    }
}
