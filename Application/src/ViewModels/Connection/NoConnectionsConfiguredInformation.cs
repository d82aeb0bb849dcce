/*
 * A connection-interface entry under the given category, always disabled, that only this assembly
 * can create.
 */
namespace lanleLor.Application.ViewModels.Connection
{
    public class NoConnectionsConfiguredInformation : ConnectionInterfaceWithCategory
    {
        internal NoConnectionsConfiguredInformation(string category) : base(category)
        {
            this.IsEnabled = false;
        }
    }
}
