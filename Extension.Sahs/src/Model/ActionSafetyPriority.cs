namespace Extension.Elvotix.Model
{
    public enum ActionSafetyPriority
    {
        NoReactionDeactivated,    // No reaction | Deactivated
        On,                       // Forced
        Off,                      // No forcibly
        Unchanged                 // Unchanged
    }
}
