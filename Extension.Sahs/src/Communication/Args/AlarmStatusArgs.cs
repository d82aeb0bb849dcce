/*
 * Status event arguments that hand the raw response to the base class and add the alarm type the
 * caller supplies.
 */
using Extension.Elvotix.Communication.Args;
using Extension.Elvotix.Model;

namespace Extension.Elvotix.Communication.Args
{
    public class AlarmStatusArgs : StatusArgs
    {
        public AlarmType AlarmType;

        public AlarmStatusArgs(byte[] responseRaw, AlarmType alarmType) : base(responseRaw)
        {
            AlarmType = alarmType;
        }
    }
}
