/*
 * Lets the user save an address list to a CSV file picked in a save dialog, and read one back from
 * a file picked in a load dialog. Export builds and writes the rows on a BackgroundWorker, then
 * reports success or failure through the message box service when the worker completes. IsWorkDone
 * goes false when an export starts and true once the write has finished. Loading runs
 * synchronously: LoadDevices shows the dialog, calls ReadFile and turns the outcome into an
 * information or error message.
 */
using lanleLor.Base.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Text;
using lanleLor.Application.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.Configuration;
using lanleLor.Utils;

namespace lanleLor.Application.ViewModels
{
    public class ExportViewModel : ViewModelBase
    {
        private bool _isWorkDone;

        private readonly ISaveFileDialogService _saveFileDialog;
        private readonly ILoadFileDialogService _loadFileDialog;
        private readonly IMessageBoxService _messageBox;

        public ExportViewModel(ISaveFileDialogService saveFileDialog, ILoadFileDialogService loadFileDialog, IMessageBoxService messageBox)
        {
            _loadFileDialog = loadFileDialog;
            _saveFileDialog = saveFileDialog;
            _messageBox = messageBox;
        }

        /// <summary>
        /// Raises change notification only when the value really changes, so setting the same value
        /// twice notifies once.
        /// </summary>
        public bool IsWorkDone
        {
            get => _isWorkDone;
            set
            {
                if (value == _isWorkDone)
                {
                    return;
                }

                _isWorkDone = value;
                OnPropertyChanged(nameof(IsWorkDone));
            }
        }

        public void ExportDevices(ObservableCollection<AddressWrapper> addresses)
        {
            IsWorkDone = false;

            // A cancelled or dismissed dialog, which returns false or null, ends the export before
            // any worker starts, and IsWorkDone stays false.
            if (!_saveFileDialog.ShowDialog(string.Empty, ".csv", "CsvFile (*.csv)|*.csv").GetValueOrDefault())
            {
                return;
            }

            var worker = new BackgroundWorker();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;

            // A copy of the collection, taken on the calling thread, is passed as the worker
            // argument and is enumerated on the worker thread while the export runs.
            worker.RunWorkerAsync(addresses == null ? null : new ObservableCollection<AddressWrapper>(addresses));
        }

        /// <summary>
        /// BackgroundWorker raises this on the synchronization context captured by RunWorkerAsync.
        /// When the export starts on the UI thread, this is the UI thread, so the property change
        /// and the message box happen there.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsWorkDone = true;
            // DoWork catches every exception and always sets a bool result, so this unboxing has a
            // value.
            var result = (bool)e.Result;
            _messageBox.ShowInformation(result ? (string)LocalizableStrings.Messages["SaveSuccess"] : (string)LocalizableStrings.Messages["SaveFailed"], string.Empty, true);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any failure lands in the catch and becomes a false result, whether it is a null
            // argument, an unwritable path or an exception from ToCsvRow. Each address becomes one
            // line, and the text is written in one call to the path the save dialog returned,
            // replacing any existing file.
            var addresses = e.Argument as ObservableCollection<AddressWrapper>;
            try
            {
                var sb = new StringBuilder();
                foreach (var entry in addresses)
                {
                    sb.AppendLine(entry.ToCsvRow());
                }
                System.IO.File.WriteAllText(_saveFileDialog.FileName, sb.ToString());
                e.Result = true;
            }
            catch (Exception)
            {
                e.Result = false;
            }
        }

        public List<AddressWrapper> LoadDevices()
        {
            // Returns null when the user cancels, so callers can tell a cancel (null) from a file
            // with no usable rows (an empty list).
            if (!_loadFileDialog.ShowDialog(string.Empty, ".csv", "CsvFile (*.csv)|*.csv").GetValueOrDefault())
            {
                return null;
            }

            try
            {
                var result = ReadFile(_loadFileDialog.FileName);
                if (result != null && result.Count > 0)
                {
                    _messageBox.ShowInformation((string)LocalizableStrings.Messages["LoadSuccess"], string.Empty, true);
                }
                else
                {
                    _messageBox.ShowInformation((string)LocalizableStrings.Messages["LoadEmpty"], string.Empty, true);
                }
                return result;
            }
            catch (Exception ex)
            {
                // An exception from reading, such as a missing or locked file, is shown with its
                // message appended and also yields null.
                _messageBox.ShowError((string)LocalizableStrings.Messages["ErrorLoading"] + Environment.NewLine + ex.Message, string.Empty, true);
                return null;
            }
        }

        /// <summary>
        /// Reads every line, splits it on commas and keeps only lines whose first field passes
        /// PhysicalAddressValidator. The remaining fields are joined with no separator and stripped
        /// of double quotes to form the name. For example, X,"Kitchen, light" with a valid X splits
        /// into X, "Kitchen and  light", which gives the name Kitchen light. Failing lines are
        /// skipped silently, and read exceptions propagate to the caller.
        /// </summary>
        public List<AddressWrapper> ReadFile(string file)
        {
            List<AddressWrapper> result = new List<AddressWrapper>();

            var lines = System.IO.File.ReadAllLines(file);
            foreach (var line in lines)
            {
                var values = line.Split(',');
                var physicalAddress = values[0];

                if(!PhysicalAddressValidator.IsPhysicalAddress(physicalAddress))
                {
                    continue;
                }

                var name = string.Join("", values.Skip(1)).Replace("\"", "");

                result.Add(new AddressWrapper(physicalAddress, name));
            }

            return result;
        }
    }
}
