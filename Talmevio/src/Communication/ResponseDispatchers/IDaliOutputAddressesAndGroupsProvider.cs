namespace lanleLor.Talmevio.Communication.ResponseDispatchers
{
    using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

    /// <summary>
    /// Interface of DaliOutputAddressesAndGroupsProvider to avoid circular dependencies
    /// </summary>
    public interface IDaliOutputAddressesAndGroupsProvider
    {
        /// <summary>
        /// Gets the dali output addresses and groups view model.
        /// </summary>
        /// <param name="outputIndex">Index of the output.</param>
        /// <returns>model instance</returns>
        DaliAddressesAndGroupsViewModel GetDaliOutputAddressesAndGroupsViewModel(byte outputIndex);
    }
}
