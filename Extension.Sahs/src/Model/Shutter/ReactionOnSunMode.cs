namespace Extension.Elvotix.Model.Shutter
{
    public enum ReactionOnSunMode
    {
        NoReaction,                   // No reaction
        Up,
        Down,
        Stop,
        SceneAssignment = 5,          // Scene assignment (only Scene 0 - 7)
        IndividualPosition,           // Individual Position
        ReceiveHeightAndSlatViaGroupObject,
        ReceiveOnlySlatViaGroupObject
    }
}
