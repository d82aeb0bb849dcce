namespace Extension.DALI.Model
{
    public enum SlaveMode
    {
        Irrelevant,
        SlaveAddressing,
        GroupAddressing
    }
}
