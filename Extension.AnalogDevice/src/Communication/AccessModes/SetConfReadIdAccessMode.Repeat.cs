/*
 * Marker access mode that makes SetConfReadIdBasedOperationFactory handle a read request.
 */
using lanleLor.Base;

namespace lanleLor.AnalogDevice.Communication.AccessModes
{
    public class SetConfReadIdAccessMode : PropertiesAccessModeBase
    {
        public SetConfReadIdAccessMode()
            : base("SetConfReadIdAccessMode")
        {

        }
    }
}
