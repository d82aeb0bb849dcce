/*
 * Names under which the simulated gateway keeps its values: the standard device properties the
 * connection reads, and the parts of the operation names the requests provider builds
 * ("Read.DbService.TempMin", "Read.RemoteName").
 */
namespace Extension.Lorvivia.Model
{
    public static class Property
    {
        public const string Application = "Application";
        public const string Manufacturer = "Manufacturer";
        public const string ApplicationVersion = "ApplicationVersion";
        public const string TypeDesignation = "TypeDesignation";
        public const string ApplicationName = "ApplicationName";
        public const string ProgrammingMode = "ProgrammingMode";
        public const string Read = "Read";
        public const string RemoteName = "RemoteName";
        public const string DbService = "DbService";
        public const string DeviceService = "DeviceService";
    }
}
