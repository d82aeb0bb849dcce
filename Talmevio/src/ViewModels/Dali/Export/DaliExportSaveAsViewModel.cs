/*
 * Asks for a target file and dispatches on the chosen filter. Text and RTF both go through the
 * parent's RTF export, each with its own data format. The workbook goes through the parent's
 * spreadsheet export on a background task. A cancelled or dismissed dialog saves nothing.
 */
using System.Threading.Tasks;
using System.Windows;
using Extension.DALI.Localization;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali.Export
{
    public class DaliExportSaveAsViewModel : ViewModelBase
    {
        private readonly DaliExportViewModel _parent;
        private readonly ISaveFileDialogService _saveDialog;

        public DaliExportSaveAsViewModel(DaliExportViewModel parent, ISaveFileDialogService saveDialog)
        {
            _parent = parent;
            _saveDialog = saveDialog;
        }

        public void SaveAs()
        {
            // The dialog result is a nullable bool, so both null and false count as cancelled.
            var result = _saveDialog.ShowDialog(string.Empty, ".xlsx", GetFilter());
            if (result != true)
            {
                return;
            }

            // FilterIndex is one-based and follows the order in GetFilter: 1 is text, 2 is RTF and
            // 3 is xlsx.
            if (_saveDialog.FilterIndex == 1 || _saveDialog.FilterIndex == 2)
            {
                _parent.ExportToRtf.Save(_saveDialog.FileName, _saveDialog.FilterIndex == 1 ? DataFormats.Text : DataFormats.Rtf);
            }

            if (_saveDialog.FilterIndex == 3)
            {
                // The spreadsheet is written off the calling thread, and SaveAs returns before the
                // write finishes; exceptions thrown inside the task are not handled here.
                Task.Factory.StartNew(() =>
                {
                    _parent.ExportToExcel.SaveSpreadsheet(_saveDialog.FileName);
                });
            }
        }

        private static string GetFilter()
        {
            var textFile = (string)LocalizableStrings.Messages["TextFile"];
            var richTextFile = (string) LocalizableStrings.Messages["RichTextFormatFile"];
            var excel = (string)LocalizableStrings.Messages["ExcelWorkbook"];
            // Each filter is a label and a pattern separated by '|', in the same order that the
            // FilterIndex checks above rely on.
            return $"{textFile} (*.txt)|*.txt|{richTextFile} (*.rtf)|*.rtf|{excel} (*.xlsx)|*.xlsx";
        }
    }
}
