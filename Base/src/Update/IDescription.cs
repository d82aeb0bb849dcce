/*
 * One entry of the updates tree: what is installed, what the server offers and the state between
 * the two.
 */
using lanleLor.Utils;

namespace lanleLor.Update
{
    public interface IDescription
    {
        string Name { get; }

        string UserFriendlyName { get; }

        System.Version Version { get; }

        System.Version NewVersion { get; }

        AssemblyState AssemblyState { get; set; }

        bool Selected { get; set; }

        bool HasToBeSelected { get; }
    }
}
