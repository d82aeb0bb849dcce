/*
 * The program's core (the executable and its framework) as one entry of the updates tree.
 */
namespace lanleLor.Update
{
    public class CoreAssembliesUpdateInfo : AssemblyDescription
    {
    }
}
