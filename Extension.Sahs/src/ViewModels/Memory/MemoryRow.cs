/*
 * Holds one text row of the memory dump, which is filled with up to 32 hex-formatted bytes.
 */
namespace Extension.Elvotix.ViewModels.Memory
{
    public class MemoryRow
    {
        public string Content { get; set; }
    }
}
