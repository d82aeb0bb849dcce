/*
 * Marker access mode that makes SetReadDataIdBasedOperationFactory handle a read request.
 */
using lanleLor.Base;

namespace lanleLor.AnalogDevice.Communication.AccessModes
{
    public class SetReadDataIdAccessMode : PropertiesAccessModeBase
    {
        public SetReadDataIdAccessMode()
            : base("SetReadDataIdAccessMode")
        {

        }
    }
}
