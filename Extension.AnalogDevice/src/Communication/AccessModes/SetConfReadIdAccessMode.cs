/*
 * An access mode whose type makes SetConfReadIdBasedOperationFactory choose the one-byte
 * configuration-id write.
 */
using lanleLor.Base;

namespace lanleLor.AnalogDevice.Communication.AccessModes
{
    /// <summary>
    /// SetConfReadId
    /// </summary>
    public class SetConfReadIdAccessMode : PropertiesAccessModeBase
    {
        public SetConfReadIdAccessMode() : base("SetConfReadIdAccessMode")
        {
        }
    }
}
