/*
 * Switches of the IP devices tab: whether its IPR/S 3 device functions (ribbon group) are shown.
 */
namespace lanleLor.Ip
{
    public static class ModuleConfiguration
    {
        public static bool IsIprs3Enabled { get; set; } = true;
    }
}
