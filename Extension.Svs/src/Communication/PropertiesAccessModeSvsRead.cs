/*
 * Marks access in the SvsRead mode; SvsReadOperationFactory checks for it by type.
 */
using lanleLor.Base;

namespace lanleLor.Svs.Communication
{
    public class PropertiesAccessModeSvsRead : PropertiesAccessModeBase
    {
        public PropertiesAccessModeSvsRead()
            : base("SvsRead")
        {
        }
    }
}
