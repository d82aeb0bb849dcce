namespace Extension.Elvotix.Model.Shutter
{
    public enum ReactionOnBlockMode
    {
        NoReactionDeactivated,        // No reaction / Deactivated
        Up,                           // Up
        Down,                         // Down
        Stop,                         // Stop
        CompleteMovement,             // Complete movement
        SceneAssignment,              // Scene assignment (only Scene 0 - 7)
        IndividualPosition,           // Individual Position
        Deactivated = NoReactionDeactivated
    }
}
