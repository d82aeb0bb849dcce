/* Function property id of the expanded protection function calls. */
namespace Extension.Elvotix.Communication
{
    public enum ExpandedProtectionFunctionCode : byte
    {
        AlphaPlus = 0xE3
    }
}
