namespace Extension.DALI.Model
{
    /// <summary>
    /// Addressing modes of a slave, with Irrelevant as default 0. DaliOutput checks only
    /// SlaveAddressing and GroupAddressing.
    /// </summary>
    public enum SlaveMode
    {
        Irrelevant,
        SlaveAddressing,
        GroupAddressing,
        StandAlone,
        DaliControlled,
        AddressMaster,
        AddressSensor,
        Undefined,
        Assigned,
        Unassigned,
        Operational,
        TestMode
    }
}
