/*
 * Writes every group of one output to the spreadsheet. Each group gets a caption row, its full
 * caption, a ballast list when it has addresses, and a closing blank row. Unlike the address
 * export, this does not derive from DaliExportAddressesBase.
 */
using System.Linq;
using Extension.DALI.Localization;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using DaliGroupViewModel = lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups.DaliGroupViewModel;

namespace lanleLor.Talmevio.ViewModels.Dali.Export
{
    internal class DaliExportToExcelGroups
    {
        private readonly DaliAddressesAndGroupsViewModel _data;
        private readonly ExcelHelper _helper;

        public DaliExportToExcelGroups(DaliAddressesAndGroupsViewModel data, ExcelHelper helper)
        {
            _data = data;
            _helper = helper;
        }

        public void Export()
        {
            _data.Groups.ForEach(GetGroupInfo);
        }

        private void GetGroupInfo(DaliGroupViewModel group)
        {
            _helper.WriteLn((string)LocalizableStrings.Messages["GroupCapitalLetter"]);
            _helper.WriteLn($"{LocalizableStrings.Messages["KNXName"]}:", group.FullCaption);
            // A group with no addresses gets neither a Ballasts header nor any ballast rows.
            if (group.Addresses.Any())
            {
                _helper.WriteLn((string)LocalizableStrings.Messages["Ballasts"]);
                group.Addresses.ToList().ForEach(GetAddressInfo);
            }
            _helper.WriteLn();
        }

        /// <summary>
        /// Addresses are zero-based integers written one-based: 4 appears as 5.
        /// </summary>
        private void GetAddressInfo(int i)
        {
            _helper.WriteLn($"{LocalizableStrings.Messages["BallastKNXNumber"]}:", i + 1);
        }
    }
}
