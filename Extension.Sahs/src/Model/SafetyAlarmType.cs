/*
 * Numbered 1 to 3, so the default value 0 matches no member.
 */
namespace Extension.Elvotix.Model
{
    public enum SafetyAlarmType
    {
        Alarm1 = 1,
        Alarm2 = 2,
        Alarm3 = 3
    }
}
