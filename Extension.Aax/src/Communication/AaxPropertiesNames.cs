/*
 * Group-name prefixes that the names and properties generators join with channel and scene
 * numbers, as in "SetReadIdAndReadStateData_2".
 */
namespace lanleLor.Aax.Communication
{
    /// <summary>
    /// Holds constants used a names of property objects.
    /// </summary>
    public static class AaxPropertiesNames
    {
        public const string RecallSceneData = "RecallScene";
        public const string SetReadIdAndReadSceneData = "SetReadIdAndReadSceneData";
        public const string SetReadIdAndReadStateData = "SetReadIdAndReadStateData";
        public const string SetReadIdAndReadSceneConfiguration = "SetReadIdAndReadSceneConfiguration";
    }
}
