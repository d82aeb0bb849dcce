namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the property identifier (i.e the request type) of a channel property
    /// </summary>
    public enum ChannelPropertyIdentifier
    {
        ChannelInfo = 208,           // %xD0
        Parameters = 209,            // %xD1
        InputDatapoints = 210,       // %xD2
        OutputDatapoint = 211,      // %xD3
        Scenes = 212,                // %xD4
        Timers = 213,                // %xD5
        Dependencies = 214,          // %xD6
    }
}
