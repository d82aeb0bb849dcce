/*
 * Writes one spreadsheet block per address through the shared ExcelHelper as label and value rows.
 * The rows are the address number, the group count or No, the monitoring and lamp status flags,
 * then the group list, then a blank row. DaliExportAddressesBase drives the per-address and
 * per-group calls.
 */
using System;
using System.Linq;
using Extension.DALI.Localization;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.ViewModels.Dali.Export
{
    internal class DaliExportToExcelAddresses : DaliExportAddressesBase
    {
        private readonly ExcelHelper _helper;

        public DaliExportToExcelAddresses(DaliAddressesAndGroupsViewModel data, ExcelHelper helper) : base(data)
        {
            _helper = helper;
        }

        protected override void GetHeader(DaliAddressViewModel address, Action<DaliAddressViewModel> getGroupsInfo)
        {
            // Ids are zero-based and written one-based: id 0 appears as 1.
            _helper.WriteLn($"{LocalizableStrings.Messages["KNXNumber"]}:", address.Id + 1);
            // The groups are looked up again here only to count them: a count of 0 is written as
            // No, and a count of 3 as "3", formatted with the invariant culture.
            var numberOfGroups = Data.GetGroupsForAddress(address).Count();
            _helper.WriteLn($"{LocalizableStrings.Messages["DaliGroupAssignments"]}:", numberOfGroups == 0 ? No : numberOfGroups.ToString(System.Globalization.CultureInfo.InvariantCulture));
            _helper.WriteLn($"{LocalizableStrings.Messages["DaliDeviceIsMonitored"]}:", address.IsMonitored ? Yes : No);
            // LampStatus holds a single value, so at most one of the lamp-failure and ballast-lost
            // (SlaveFailure) rows can show Yes.
            _helper.WriteLn($"{LocalizableStrings.Messages["LampFailure2"]}:",
            address.LampStatus == LampStatus.LampFailure ? Yes : No);
            _helper.WriteLn($"{LocalizableStrings.Messages["BallastIsLost2"]}:",
            address.LampStatus == LampStatus.SlaveFailure ? Yes : No);
            // The group rows are written between the status flags and the blank row that ends this
            // address block.
            getGroupsInfo(address);
            _helper.WriteLn();
        }

        protected override void GetGroupsListHeader(Action getGroupInfo)
        {
            _helper.WriteLn((string)LocalizableStrings.Messages["Groups"]);
            getGroupInfo();
        }

        /// <summary>
        /// An unassigned address adds nothing beyond its header, whose group-count row already
        /// shows No.
        /// </summary>
        protected override void GetInfoForUnassignedAddress()
        {
        }

        protected override void GetGroupInfo(DaliGroupViewModel group)
        {
            _helper.WriteLn($"{LocalizableStrings.Messages["GroupKNXNumber"]}:", group.Id + 1);
            _helper.WriteLn($"{LocalizableStrings.Messages["GroupKNXName"]}:", group.FullCaption);
            _helper.WriteLn();
        }
    }
}
