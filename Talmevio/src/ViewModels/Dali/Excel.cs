/*
 * Builds Open XML spreadsheet files in place. CreateWorkbook makes a package with empty workbook,
 * shared-string, sheet-list and style parts, and AddWorksheet registers a new sheet in it.
 * SetCellValue writes one cell at a time and keeps rows, cells and column definitions in ascending
 * order. It also creates a Column entry for every column it writes to, and SetColumnWidth only
 * finds such entries, so a width can be set only after that column holds a value.
 */
using System;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace lanleLor.Talmevio.ViewModels.Dali
{
    public class Excel
    {     
        public static SpreadsheetDocument CreateWorkbook(string fileName)
        {
            // The package is opened without auto-save, so each part below is written by its own
            // Save call. The caller owns the returned document and must close it.
            var spreadsheet = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook, false);
            //Build a SpreadsheetDocument
            spreadsheet.AddWorkbookPart();
            spreadsheet.WorkbookPart.Workbook = new Workbook();
            spreadsheet.WorkbookPart.Workbook.Save();
            //Workbook structure
            var shareStringsPart = spreadsheet.WorkbookPart.AddNewPart<SharedStringTablePart>();
            shareStringsPart.SharedStringTable = new SharedStringTable();
            shareStringsPart.SharedStringTable.Save();
            spreadsheet.WorkbookPart.Workbook.Sheets = new Sheets();
            spreadsheet.WorkbookPart.Workbook.Save();
            var stylesheet = spreadsheet.WorkbookPart.AddNewPart<WorkbookStylesPart>();
            stylesheet.Stylesheet = new Stylesheet();
            stylesheet.Stylesheet.Save();

            return spreadsheet;
        }

        public static Worksheet AddWorksheet(SpreadsheetDocument spreadsheet, string name)
        {
            var sheets = spreadsheet.WorkbookPart.Workbook.GetFirstChild<Sheets>();
            var worksheetPart = spreadsheet.WorkbookPart.AddNewPart<WorksheetPart>();
            var worksheet = new Worksheet(new SheetData());
            worksheetPart.Worksheet = worksheet;
            worksheetPart.Worksheet.Save();
            // SheetId is one more than the number of sheets already listed, so the first sheet
            // gets 1 and the second gets 2. The Id links the sheet entry to its worksheet part.
            var sheet = new Sheet {Id = spreadsheet.WorkbookPart.GetIdOfPart(worksheetPart), SheetId = (uint) (spreadsheet.WorkbookPart.Workbook.Sheets.Count() + 1), Name = name};
            sheets.Append(sheet);
            spreadsheet.WorkbookPart.Workbook.Save();
            return worksheet;
        }

        /// <summary>
        /// Returns false and changes nothing when the worksheet has no Columns element or no Column
        /// whose Min equals columnIndex, which stays the case until SetCellValue has written into
        /// that column.
        /// </summary>
        public static bool SetColumnWidth(Worksheet worksheet, int columnIndex, int width)
        {
            var columns = worksheet.Elements<Columns>().FirstOrDefault();
            if (columns == null)
            {
                return false;
            }
            var column = columns.Elements<Column>().FirstOrDefault(item => item.Min == columnIndex);
            if (column == null)
            {
                return false;
            }
            column.Width = width;
            column.CustomWidth = true;
            worksheet.Save();
            return true;
        }

        /// <summary>
        /// Converts a 1-based column number to letters in base 26 with no zero digit. For 28, the
        /// remainder 1 gives 'B', then (28 - 1) / 26 = 1 gives 'A', so the result is "AB". 26 gives
        /// 'Z' and stops, and 0 returns an empty string.
        /// </summary>
        public static string ColumnNameFromIndex(uint columnIndex)
        {
            var name = "";
            while (columnIndex > 0)
            {
                uint remainder = (columnIndex - 1) % 26;
                name = Convert.ToChar('A' + remainder).ToString(CultureInfo.InvariantCulture) + name;
                columnIndex = (columnIndex - remainder) / 26;
            }
            return name;
        }

        public static bool SetCellValue(Worksheet worksheet, uint columnIndex, uint rowIndex, string stringValue, bool save = true)
        {
            return SetCellValue(worksheet, columnIndex, rowIndex, CellValues.String, stringValue, save);
        }

        public static bool SetCellValue(Worksheet worksheet, uint columnIndex, uint rowIndex, int intValue, bool save = true)
        {
            return SetCellValue(worksheet, columnIndex, rowIndex, CellValues.Number, intValue.ToString(CultureInfo.InvariantCulture), save);
        }

        private static bool SetCellValue(Worksheet worksheet, uint columnIndex, uint rowIndex, CellValues valueType, string value, bool save = true)
        {
            var sheetData = worksheet.GetFirstChild<SheetData>();

            Row row;
            Row prevRow = null;
            // Reuses the row with this index if there is one. Otherwise it walks down to the
            // nearest lower existing row and inserts the new row right after it, so rows stay
            // sorted; with no lower row, a null reference puts the new row first.
            if (sheetData.Elements<Row>().Count(item => item.RowIndex == rowIndex) != 0)
            {
                row = sheetData.Elements<Row>().First(item => item.RowIndex == rowIndex);
            }
            else
            {
                row = new Row() {RowIndex = rowIndex};
                for (var counter = rowIndex - 1; counter > 0; counter--)
                {
                    prevRow = sheetData.Elements<Row>().FirstOrDefault(item => item.RowIndex == counter);
                    if (prevRow != null)
                    {
                        break;
                    }
                }
                sheetData.InsertAfter(row, prevRow);
            }

            var cellAddress = ColumnNameFromIndex(columnIndex) + rowIndex;
            Cell cell;
            Cell refCell = null;
            // Cells are matched by their A1-style reference, so column 2 of row 3 is B3. A new
            // cell goes after the nearest existing cell to its left, which keeps cells in column
            // order.
            if (row.Elements<Cell>().Any(item => item.CellReference.Value == cellAddress))
            {
                cell = row.Elements<Cell>().First(item => item.CellReference.Value == cellAddress);
            }
            else
            {
                for (var counter = columnIndex-1; counter > 0; counter--)
                {
                    refCell = row.Elements<Cell>().FirstOrDefault(item => item.CellReference.Value == ColumnNameFromIndex(counter) + rowIndex);
                    if (refCell != null)
                    {
                        break;
                    }
                }
                cell = new Cell {CellReference = cellAddress};
                row.InsertAfter(cell, refCell);
            }

            var columns = worksheet.Elements<Columns>().FirstOrDefault();
            if (columns == null)
            {
                // Columns is inserted at index 0 because the worksheet schema requires it to come
                // before SheetData.
                columns = worksheet.InsertAt(new Columns(), 0);
            }

            // Each written column gets one Column entry spanning only itself, with width 9, kept
            // in ascending order. Later writes to the same column find that entry and skip this
            // step.
            if (columns.Elements<Column>().All(item => item.Min != columnIndex))
            {
                Column refColumn = null;
                for (var counter = columnIndex - 1; counter > 0; counter--)
                {
                    refColumn = columns.Elements<Column>().FirstOrDefault(item => item.Min == counter);
                    if (refColumn != null)
                    {
                        break;
                    }
                }
                columns.InsertAfter(new Column() { Min = columnIndex, Max = columnIndex, CustomWidth = true, Width = 9 }, refColumn);
            }

            cell.CellValue = new CellValue(value);
            // String and Number cells record their data type, so number text is read as a number;
            // Date values get no explicit type.
            if (valueType != CellValues.Date)
            {
                cell.DataType = new EnumValue<CellValues>(valueType);
            }
            // Passing save as false lets a caller make several writes and save the worksheet once.
            if (save)
            {
                worksheet.Save();
            }
            return true;
        }
    }
}
