/*
 * Connects to a device and loads the extension that handles it.
 */
using System.Threading.Tasks;

namespace lanleLor.Base.Interfaces
{
    public interface IConnectionAndExtensionMediator
    {
        IExtensionsManager ExtensionsManager { get; }
        Task<MediationResultWithDescription> MediateConnectionAndExtension(string address);
    }
}
