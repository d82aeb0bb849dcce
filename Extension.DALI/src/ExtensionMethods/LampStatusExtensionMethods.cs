/*
 * Helpers that inspect a lamp status value.
 */
using Extension.DALI.Model;
using System.Linq;

namespace Extension.DALI.ExtensionMethods
{
    public static class LampStatusExtensionMethods
    {
        public static int[] GetIntArray(this LampStatus lampStatus)
        {
            // Yields the character codes of the status's ToString text, so a name beginning with
            // 'L' starts with 76.
            return  lampStatus.ToString().Select(c => (int) c).ToArray();
        }

        public static bool LampExists(this LampStatus lampStatus)
        {
            // True only for the failure state and the two power-on states, so any other status
            // counts as having no lamp.
            return lampStatus == LampStatus.LampFailure ||
                   lampStatus == LampStatus.LampPowerOn_True ||
                   lampStatus == LampStatus.LampArcPowerOn_True;
        }
    }
}
