/*
 * A connection-interface entry under the given category, always disabled, with a public
 * constructor.
 */
namespace lanleLor.Application.ViewModels.Connection
{
    public class NoConnectionInterfacesInformation : ConnectionInterfaceWithCategory
    {
        public NoConnectionInterfacesInformation(string category): base(category)
        {
            this.IsEnabled = false;
        }
    }
}
