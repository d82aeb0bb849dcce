/*
 * A disabled, hidden entry that the connection setup treats as having no interface, for both
 * scanning and connecting.
 */
namespace lanleLor.Application.ViewModels.Connection
{
    public class NullConnectionSelection : ConnectionInterfaceWithCategory
    {
        internal NullConnectionSelection(string category) : base(category)
        {
            this.IsEnabled = false;
            this.ShouldBeShown = false;
        }
    }
}
