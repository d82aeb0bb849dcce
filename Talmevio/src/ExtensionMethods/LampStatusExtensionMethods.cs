/*
 * Tells whether a lamp status means a lamp is present: on, off and lamp failure count, and no
 * other status does.
 */
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.ExtensionMethods
{
    public static class LampStatusExtensionMethods
    {
        public static bool LampExists(this LampStatus lampStatus)
        {
            return lampStatus == LampStatus.On || lampStatus == LampStatus.Off || lampStatus == LampStatus.LampFailure;
        }

        public static object GetIntArray;
    }
}
