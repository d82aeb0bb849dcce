/*
 * Security input handles numbered 1 to 8 with no gaps: three security, three wind alarm, then rain
 * and frost alarms.
 */
using System;

namespace Extension.Elvotix.Communication.Model.Handle
{
    public enum SecurityInputHandle : Int32
    {
        AL_SAHSECURITY_SECURITY_1 = 1,
        AL_SAHSECURITY_SECURITY_2 = 2,
        AL_SAHSECURITY_SECURITY_3 = 3,
        AL_SAHSECURITY_WINDALARM_1 = 4,
        AL_SAHSECURITY_WINDALARM_2 = 5,
        AL_SAHSECURITY_WINDALARM_3 = 6,
        AL_SAHSECURITY_RAINALARM = 7,
        AL_SAHSECURITY_FROSTALARM = 8
    }
}
