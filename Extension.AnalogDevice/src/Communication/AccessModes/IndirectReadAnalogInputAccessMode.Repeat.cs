/*
 * Marker access mode, named "IndirectReadAnalogInput", that makes AnalogInputIndirectReadFactory
 * handle a read request.
 */
using lanleLor.Base;

namespace lanleLor.AnalogDevice.Communication.AccessModes
{
    public class IndirectReadAnalogInputAccessMode : PropertiesAccessModeBase
    {
        public IndirectReadAnalogInputAccessMode()
            : base("IndirectReadAnalogInput")
        {

        }
    }
}
