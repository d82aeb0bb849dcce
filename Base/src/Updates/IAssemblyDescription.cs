/*
 * One assembly in an update description: its file name, the version offered, what it is shown
 * as and the cultures it comes in.
 */
namespace lanleLor.Base.Updates
{
    public interface IAssemblyDescription
    {
        string File { get; }

        System.Version Version { get; }

        Metadata Metadata { get; }

        System.Collections.Generic.List<string> Cultures { get; }
    }
}
