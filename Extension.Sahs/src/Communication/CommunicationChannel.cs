/* Service ids of the channel requests: CC1 reads a channel value, CC8 writes one. */
namespace Extension.Elvotix.Communication
{
    public static class CommunicationChannel
    {
        public const byte CC1 = 1;
        public const byte CC8 = 8;
    }
}
