/*
 * Pairs a channel index with one value of type T.
 */
namespace Extension.Elvotix.Communication.Services.Events
{
    public interface IChannelValue<T>
    {
        ushort ChannelIndex { get; }
        T Value { get; }
    }
}
