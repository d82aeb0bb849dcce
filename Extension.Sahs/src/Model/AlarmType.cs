/*
 * Five alarms, numbered 0 to 4, that ISecurityService.SetAlarmStatus takes.
 */
namespace Extension.Elvotix.Model
{
    public enum AlarmType
    {
        WindAlarm1,
        WindAlarm2,
        WindAlarm3,
        RainAlarm,
        FrostAlarm
    }
}
