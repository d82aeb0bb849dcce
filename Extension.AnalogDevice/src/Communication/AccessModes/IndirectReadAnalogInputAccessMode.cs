/*
 * An access mode whose type, not its name string, makes AnalogInputIndirectReadFactory choose the
 * polled indirect read.
 */
using lanleLor.Base;

namespace lanleLor.AnalogDevice.Communication.AccessModes
{
    public class IndirectReadAnalogInputAccessMode : PropertiesAccessModeBase
    {
        public IndirectReadAnalogInputAccessMode() : base("IndirectReadAnalogInput")
        {
        }
    }
}
