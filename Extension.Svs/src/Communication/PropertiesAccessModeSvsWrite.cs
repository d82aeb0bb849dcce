/*
 * Marks access in the SvsWrite mode; SvsWriteOperationFactory checks for it by type.
 */
using lanleLor.Base;

namespace lanleLor.Svs.Communication
{
    public class PropertiesAccessModeSvsWrite : PropertiesAccessModeBase
    {
        public PropertiesAccessModeSvsWrite()
            : base("SvsWrite")
        {
        }
    }
}
