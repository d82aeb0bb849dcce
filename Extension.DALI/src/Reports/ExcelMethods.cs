using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Extension.DALI.Reports
{
    public static class ExcelMethods
    {
        public static int InsertSharedStringItem(string text, SharedStringTablePart shareStringPart)
        {
            // If the part does not contain a SharedStringTable, create one.
            if (shareStringPart.SharedStringTable == null)
            {
                shareStringPart.SharedStringTable = new SharedStringTable();
            }

            int i = 0;

            // Iterate through all the items in the SharedStringTable. If the text already exists, return its index.
            foreach (SharedStringItem item in shareStringPart.SharedStringTable.Elements<SharedStringItem>())
            {
                if (item.InnerText == text)
                {
                    return i;
                }

                i++;
            }

            // The text does not exist in the part. Create the SharedStringItem and return its index.
            shareStringPart.SharedStringTable.AppendChild(new SharedStringItem(new Text(text)));
            shareStringPart.SharedStringTable.Save();

            return i;
        }

        private static Worksheet GetWorksheet(SpreadsheetDocument document, string worksheetName)
        {
            IEnumerable<Sheet> sheets = document.WorkbookPart.Workbook.Descendants<Sheet>().Where(s => s.Name == worksheetName);
            if (!sheets.Any())
                return null;
            WorksheetPart worksheetPart = (WorksheetPart)document.WorkbookPart.GetPartById(sheets.First().Id);

            return worksheetPart.Worksheet;
        }
        public static void AddSheet(this SpreadsheetDocument document, string name)
        {
            WorksheetPart worksheetPart = document.WorkbookPart.AddNewPart<WorksheetPart>();
            worksheetPart.Worksheet = new Worksheet(new SheetData());

            Sheets sheets = document.WorkbookPart.Workbook.GetFirstChild<Sheets>();

            string relationshipId = document.WorkbookPart.GetIdOfPart(worksheetPart);
            uint sheetId = 1;

            if (sheets.Elements<Sheet>().Any())
            {
                sheetId = sheets.Elements<Sheet>().Select(s => s.SheetId.Value).Max() + 1;
            }

            string sheetName = name;

            Sheet sheet = new Sheet() { Id = relationshipId, SheetId = sheetId, Name = sheetName };
            sheets.Append(sheet);
        }

        public static void SetSheetName(this SpreadsheetDocument document, int index, string name)
        {
            IEnumerable<Sheet> sheets = document.WorkbookPart.Workbook.Descendants<Sheet>();
            if (index >= sheets.Count())
                return;
            sheets.ElementAt(index).Name = name;
        }

        public static Worksheet GetWorksheet(this SpreadsheetDocument document, int index)
        {
            Sheet sheet = document.WorkbookPart.Workbook.Descendants<Sheet>().ElementAt(index);
            WorksheetPart worksheetPart = (WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id);
            return worksheetPart.Worksheet;
        }
        public static Cell InsertCellInWorksheet(string columnName, uint rowIndex, Worksheet worksheet)
        {
            SheetData sheetData = worksheet.GetFirstChild<SheetData>();
            string cellReference = columnName + rowIndex;

            // If the worksheet does not contain a row with the specified row index, insert one.
            Row row;
            if (sheetData.Elements<Row>().Count(r => r.RowIndex == rowIndex) != 0)
            {
                row = sheetData.Elements<Row>().First(r => r.RowIndex == rowIndex);
            }
            else
            {
                row = new Row() { RowIndex = rowIndex };
                sheetData.Append(row);
            }

            // If there is not a cell with the specified column name, insert one.  
            if (row.Elements<Cell>().Any(c => c.CellReference.Value == columnName + rowIndex))
            {
                return row.Elements<Cell>().First(c => c.CellReference.Value == cellReference);
            }
            else
            {
                // Cells must be in sequential order according to CellReference. Determine where to insert the new cell.
                Cell refCell = null;
                foreach (Cell cell in row.Elements<Cell>())
                {
                    if (cell.CellReference.Value.Length == cellReference.Length)
                    {
                        if (string.Compare(cell.CellReference.Value, cellReference, true, System.Globalization.CultureInfo.InvariantCulture) > 0)
                        {
                            refCell = cell;
                            break;
                        }
                    }
                }

                Cell newCell = new Cell() { CellReference = cellReference };
                row.InsertBefore(newCell, refCell);

                worksheet.Save();
                return newCell;
            }
        }

        public static bool SetColumnWidth(this Worksheet worksheet, int columnIndex, int width)
        {
            var column = worksheet.Elements<Columns>().FirstOrDefault()?.Elements<Column>().FirstOrDefault(item => item.Min == columnIndex);
            if (column == null)
                return false;
            column.Width = width;
            column.CustomWidth = true;
            worksheet.Save();
            return true;
        }

        public static void SetCellValue(this SpreadsheetDocument document, string column, uint row, string text, bool useBold = false, int sheetIndex = 0)
        {
            Worksheet workSheet = GetWorksheet(document, sheetIndex);
            Cell cell = InsertCellInWorksheet(column, row, workSheet);

            if (useBold)
            {
                Run run = new Run();
                run.Append(new Text(text));
                run.RunProperties = new RunProperties();
                run.RunProperties.Append(new Bold());

                InlineString inlineString = new InlineString();
                inlineString.Append(run);

                cell.DataType = CellValues.InlineString;
                cell.Append(inlineString);
            }
            else
            {
                cell.DataType = CellValues.String;
                cell.CellValue = new CellValue(text);

            }


        }

        public static string GetCellValue(this SpreadsheetDocument document, Sheet sheet, string addressName)
        {
            string value = null;

            WorkbookPart wbPart = document.WorkbookPart;

            // Use its Worksheet property to get a reference to the cell 
            // whose address matches the address you've supplied.


            var theCell = ((WorksheetPart)wbPart.GetPartById(sheet.Id)).Worksheet.Descendants<Cell>().FirstOrDefault(c => (string)c.CellReference == addressName);


            // If the cell does not exist, return null.
            if (theCell != null)
            {
                value = theCell.InnerText;

                // If the cell represents an integer number, you're done. 
                // For dates, this code returns the serialized value that 
                // represents the date. The code handles strings and booleans
                // individually. For shared strings, the code looks up the corresponding
                // value in the shared string table. For booleans, the code converts 
                // the value into the words TRUE or FALSE.
                if (theCell.DataType != null)
                {
                    if (theCell.DataType.Value == CellValues.SharedString)
                    {
                        // For shared strings, look up the value in the shared strings table.
                        var stringTable = wbPart.GetPartsOfType<SharedStringTablePart>().FirstOrDefault();


                        if (stringTable != null)
                        {
                            value = stringTable.SharedStringTable.ElementAt(int.Parse(value)).InnerText;
                        }
                    }

                    // For booleans, translate the text value into the words
                    // TRUE and FALSE.
                    if (theCell.DataType.Value == CellValues.Boolean)
                    {
                        if (value == "0")
                        {
                            value = "FALSE";
                        }
                        else
                        {
                            value = "TRUE";
                        }
                    }
                }
            }

            return value;
        }



        private static string GetColumnName(string cellName)
        {
            Regex regex = new Regex("[A-Za-z]+");
            return regex.Match(cellName).Value;
        }

        private static uint GetRowIndex(string cellName)
        {
            Regex regex = new Regex(@"\d+");
            return uint.Parse(regex.Match(cellName).Value);
        }

        private static void CreateSpreadsheetCellIfNotExist(Worksheet worksheet, string cellName)
        {
            uint rowIndex = GetRowIndex(cellName);

            IEnumerable<Row> rows = worksheet.Descendants<Row>().Where(r => r.RowIndex.Value == rowIndex);

            //Verificamos si la row(fila) existe
            if (!rows.Any())
            {
                Row row = new Row { RowIndex = new UInt32Value(rowIndex) };
                Cell cell = new Cell { CellReference = new StringValue(cellName) };

                row.Append(cell);
                worksheet.Descendants<SheetData>().First().Append(row);
                worksheet.Save();
            }
            else
            {
                Row row = rows.First();


                if (!row.Elements<Cell>().Where(c => c.CellReference.Value == cellName).Any())
                {
                    Cell cell = new Cell { CellReference = new StringValue(cellName) };
                    row.Append(cell);
                    worksheet.Save();
                }
            }
        }
    }
}
