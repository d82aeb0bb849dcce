namespace Extension.Elvotix.Model
{
    public enum ActionBlockingMode
    {
        NoReactionDeactivated,    // No reaction | Deactivated
        On,                       // Blocked
        Off,                      // Released
        UnchangedDisable          // Unchanged | Disable
    }
}
