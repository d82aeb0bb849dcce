/* Function property ids of the channel requests that read a value (GV) and set a value (SV). */
namespace Extension.Elvotix.Communication
{
    public enum FrameTypes : byte
    {
        ReadRequestModifiedDatasetIndex = 0xD1,
        WriteRequestSetValue = 0xD1
    }
}
