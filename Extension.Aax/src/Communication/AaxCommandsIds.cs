/*
 * Command bytes sent first in AA/X requests on property 201; each request is followed by a read of
 * the device's reply.
 */
namespace lanleLor.Aax.Communication
{
    /// <summary>
    /// Contains ids of commands in AA/X module communication protocol.
    /// </summary>
    public class AaxCommandsIds
    {
        public const byte RdDevData = 0x0B;
        public const byte RdChData = 0x0F;
        public const byte RdSceneData = 0x10;
        public const byte RdStateData = 0x11;
    }
}
