/*
 * Exports every address together with its groups. Export walks Data.Addresses and calls GetHeader
 * for each address, passing GetGroupsInfo as a callback that the subclass invokes where group
 * details belong. GetGroupsInfo calls GetInfoForUnassignedAddress when an address has no groups.
 * Otherwise it wraps the per-group GetGroupInfo calls inside GetGroupsListHeader.
 */
using System.Linq;
using Extension.DALI.Localization;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.ViewModels.Dali.Export
{
    public abstract class DaliExportAddressesBase
    {
        protected abstract void GetHeader(DaliAddressViewModel address, System.Action<DaliAddressViewModel> getGroupsInfo);
        protected abstract void GetGroupsListHeader(System.Action getGroupInfo);
        protected abstract void GetInfoForUnassignedAddress();
        protected abstract void GetGroupInfo(DaliGroupViewModel group);

        protected DaliAddressesAndGroupsViewModel Data { get; }
        /// <summary>
        /// Localized Yes and No captions are read once in the constructor, for subclasses to use
        /// when writing boolean fields.
        /// </summary>
        protected readonly string No;
        protected readonly string Yes;

        protected DaliExportAddressesBase(DaliAddressesAndGroupsViewModel data)
        {
            Data = data;
            Yes = (string)LocalizableStrings.Messages["Yes"];
            No = (string)LocalizableStrings.Messages["No"];
        }

        public void Export()
        {
            Data.Addresses.ForEach(address => GetHeader(address, GetGroupsInfo));
        }

        private void GetGroupsInfo(DaliAddressViewModel address)
        {
            var groups = Data.GetGroupsForAddress(address);
            if (!groups.Any())
            {
                GetInfoForUnassignedAddress();
                return;
            }
            // The subclass writes the list header and then runs this lambda, which emits each
            // group in turn.
            GetGroupsListHeader(() =>
            {
                groups.ForEach(GetGroupInfo);
            });
        }
    }
}
