/*
 * Tag kinds for layout tokens, numbered 0 to 2.
 */
namespace Extension.Elvotix.Description.Binary.Layout.Tokens
{
    public enum TagType
    {
        Element = 0x00,
        Attribiute = 0x01,
        Instruction = 0x02
    }
}
