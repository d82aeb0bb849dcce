/*
 * A tab that connects to a device at an address.
 */
using System.Windows.Input;

namespace lanleLor.Application
{
    public interface IConnectionSetupViewModel
    {
        string SelectedAddress { get; set; }

        ICommand Connect { get; }
    }
}
