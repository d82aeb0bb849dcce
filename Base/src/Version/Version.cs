/*
 * Gathers the program's version number and the text used for assembly attributes as compile-time
 * constants, so other code reads them from one place.
 */
namespace lanleLor.Version
{
    /// <summary>
    ///     Version format: Defined by 4 32-bit unsigned integers: Major.Minor.Build.Revision
    /// </summary>
    public static class Version
    {
        public const string Major = "1";
        public const string Minor = "9";
        public const string Build = "50";
        public const string Revision = "0";

        public const string VersionNumbers = Major + "." + Minor + "." + Build + "." + Revision;

        /// <summary>
        /// Same value as VersionNumbers, with no suffix added.
        /// </summary>
        public const string VersionName = VersionNumbers;

        public const string LastVersionWithoutZip = "1.9.1.0";
        public const string LastDravevioVersion = "1.9.6.0";

        // Versions and attributes
        public const string AssemblyCopyright = "DRAVEVIO Copyright © 2018";

        public const string ProductName = "i-bus® Tool";
        public const string Company = "DRAVEVIO";

        public const string PluginStandardAssemblyTitle = "i-bus® Tool Plugin";
        public const string PluginStandardAssemblyDescription = "i-bus® Tool Plugin";
        public const string PluginStandardProductName = "i-bus® Tool";
        public const string DRAVEVIOCopyright = "DRAVEVIO Copyright © 2020";

        /// <summary>
        /// As a property rather than a const, its value is read at run time instead of being copied
        /// into calling assemblies when they compile.
        /// </summary>
        public static bool IsDevelopmentVersion => false;
    }
}
