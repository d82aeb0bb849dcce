/*
 * Fixed channel counts for the extension: four valves, three fans, four outputs, three inputs.
 */
namespace lanleLor.Fca
{
    internal static class ExtensionConfiguration
    {
        internal const int NumberOfValves = 4;

        internal const int NumberOfFans = 3;

        internal const int NumberOfOutputs = 4;

        internal const int NumberOfInputs = 3;
    }
}
