/*
 * Property ids of a channel object, numbered consecutively from 0xD0 to 0xD6.
 */
namespace Extension.Elvotix.Communication
{
    public enum ChannelObjectPropertyId
    {
        ChannelInfo = 0xD0,
        Parameters = 0xD1,
        InputDatapoints = 0xD2,
        OutputDatapoint = 0xD3,
        Scenes = 0xD4,
        Timers = 0xD5,
        Dependencies = 0xD6,
    }
}
