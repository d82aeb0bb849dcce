/*
 * Check result: the proposed unicast group name contains white space.
 */
using lanleLor.Ip;
using lanleLor.Utils;

namespace lanleLor.Ip.IPRS30.Types
{
    public class WhitespacesAreForbiddenErrorMessage : MessageWithLevel
    {
        public WhitespacesAreForbiddenErrorMessage()
        {
            MessageLevel = MessageLevel.Error;
            Message = "WhitespacesAreForbiddenInUnicastGroupName".Localized();
        }
    }
}
