/*
 * An access mode whose type makes SetReadDataIdBasedOperationFactory choose the id-plus-data write
 * with the read-back check.
 */
using lanleLor.Base;

namespace lanleLor.AnalogDevice.Communication.AccessModes
{
    /// <summary>
    /// SetReadIData
    /// </summary>
    public class SetReadDataIdAccessMode : PropertiesAccessModeBase
    {
        public SetReadDataIdAccessMode() : base("SetReadDataIdAccessMode")
        {
        }
    }
}
