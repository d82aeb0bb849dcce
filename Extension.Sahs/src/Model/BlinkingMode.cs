namespace Extension.Elvotix.Model
{
    public enum BlinkingMode
    {
        On1orOff0,                 // ON=1, OFF=0 | Disable
        On1,                       // ON=1 | ON
        Off0                       // OFF=0 | OFF
    }
}
