/*
 * Builds the workbook through one ExcelHelper. SaveSpreadsheet hands GenerateContent to
 * CreateSpreadsheet, and each AddWorksheet call takes a sheet name and a callback that writes that
 * sheet's rows. Output A's addresses always get a sheet. The second sheet holds output B's
 * addresses when the device has two outputs, and output A's groups otherwise. _data is indexed by
 * output, 0 for A and 1 for B.
 */
using System.Collections.Generic;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using DaliExportToRtfGroups = lanleLor.Talmevio.ViewModels.Dali.Export.DaliExportToRtfGroups;

namespace lanleLor.Talmevio.ViewModels.Dali.Export
{
    public class DaliExportToExcelViewModel : ViewModelBase
    {
        private readonly IMessageBoxService _messageBox;
        private readonly IList<DaliAddressesAndGroupsViewModel> _data;
        private readonly DaliDeviceParams _deviceParams;
        private readonly ExcelHelper _helper;

        public DaliExportToExcelViewModel(IList<DaliAddressesAndGroupsViewModel> data, DaliDeviceParams deviceParams,
            IMessageBoxService messageBox)
        {
            _data = data;
            _deviceParams = deviceParams;
            _messageBox = messageBox;
            // This single helper instance is shared by every sheet writer created below.
            _helper = new ExcelHelper(_messageBox);
        }

        public void SaveSpreadsheet(string fileName)
        {
            _helper.CreateSpreadsheet(fileName, GenerateContent);
        }

        private void GenerateContent()
        {
            _helper.AddWorksheet(GetSpreadsheetName("Addresses", "A"), () => GenerateAddresses(0));
            // Only exactly 2 outputs adds output B's sheet; any other count, including 1, gets the
            // groups sheet instead, so the two cases never appear together.
            if (_deviceParams.NumberOfOutputs == 2)
            {
                _helper.AddWorksheet(GetSpreadsheetName("Addresses", "B"), () => GenerateAddresses(1));
            }
            else
            {
                _helper.AddWorksheet(GetSpreadsheetName("Groups", "A"), GenerateGroups);
            }
        }

        private static string GetSpreadsheetName(string partName, string output)
        {
            // Builds "<Output> <letter> - <localized part>"; for example, partName "Groups" and
            // output "A" produce the localized form of Output A - Groups.
            return $"{LocalizableStrings.Messages["Output"]} {output} - {LocalizableStrings.Messages[partName]}";
        }

        private void GenerateAddresses(int channel)
        {
            GetOutputHeader(channel);
            new DaliExportToExcelAddresses(_data[channel], _helper).Export();
        }

        private void GenerateGroups()
        {
            GetOutputHeader(0);
            new DaliExportToExcelGroups(_data[0], _helper).Export();
        }

        private void GetOutputHeader(int channel)
        {
            // Writes the numeric channel followed by its letter in quotes: channel 1 yields Output
            // 1 "B". Any nonzero channel is labelled B.
            _helper.WriteLn($"{LocalizableStrings.Messages["Output"]} {channel} \"{(channel == 0 ? "A" : "B")}\"");
            _helper.WriteLn();
        }
    }
}
