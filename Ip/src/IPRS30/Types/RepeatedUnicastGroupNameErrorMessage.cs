/*
 * Check result: the proposed unicast group name is already used by another group.
 */
using lanleLor.Ip;
using lanleLor.Utils;

namespace lanleLor.Ip.IPRS30.Types
{
    public class RepeatedUnicastGroupNameErrorMessage : MessageWithLevel
    {
        public RepeatedUnicastGroupNameErrorMessage(string name)
        {
            MessageLevel = MessageLevel.Error;
            Message = string.Format("UnicastGroupNameIsRepeated".Localized(), name);
        }
    }
}
