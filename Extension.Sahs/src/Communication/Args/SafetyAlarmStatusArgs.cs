/*
 * Status event arguments that pass the raw response to the base class and carry the safety alarm
 * type supplied by the caller, unchanged.
 */
using Extension.Elvotix.Communication.Args;
using Extension.Elvotix.Model;

namespace Extension.Elvotix.Communication.Args
{
    public class SafetyAlarmStatusArgs : StatusArgs
    {
        public SafetyAlarmType SafetyAlarmType;

        public SafetyAlarmStatusArgs(byte[] responseRaw, SafetyAlarmType safetyAlarmType) : base(responseRaw)
        {
            SafetyAlarmType = safetyAlarmType;
        }
    }
}
