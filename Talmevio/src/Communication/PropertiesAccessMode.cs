/*
 * Declares three access modes for gateway properties, each passing a property name and, for the
 * two command modes, an operation type to PropertiesAccessModeBase; the work-in-progress mode
 * keeps the base's default.
 */
using lanleLor.Base;

namespace lanleLor.Talmevio.Communication
{
    public class PropertiesAccessModeDaliCommand : PropertiesAccessModeBase
    {
        public PropertiesAccessModeDaliCommand()
            : base("DaliCommand", Base.Interfaces.Communication.OperationType.Write)
        {
        }
    }

    public class PropertiesAccessModeDaliWriteCommand : PropertiesAccessModeBase
    {
        public PropertiesAccessModeDaliWriteCommand()
            : base("DaliWriteCommand", Base.Interfaces.Communication.OperationType.WriteReadCounter)
        {
        }
    }

    public class PropertiesAccessModeDaliWorkInProgress : PropertiesAccessModeBase
    {
        public PropertiesAccessModeDaliWorkInProgress()
            : base("DaliWorkInProgress")
        {
        }
    }
}
