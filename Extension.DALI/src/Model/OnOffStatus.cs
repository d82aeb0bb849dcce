namespace Extension.DALI.Model
{
    /// <summary>
    /// Off is the default 0, and SwitchedOn aliases On.
    /// </summary>
    public enum OnOffStatus
    {
        Off,
        On,
        SwitchedOn = On
    }
}
