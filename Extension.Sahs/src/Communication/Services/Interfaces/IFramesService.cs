/*
 * Reports length limits as byte values, so at most 255, and whether frames are short.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    public interface IFramesService
    {
        byte GetMaxFramesLengthForFpc();
        byte GetMaxApduLength();
        bool IsShortFrames { get; }
    }
}
