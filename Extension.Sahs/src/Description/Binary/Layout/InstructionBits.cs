/*
 * INSTRUCTION masks the high byte; the others are the low bits 1, 2, 4 and 8, except CHILD_END,
 * which is zero.
 */
using System.ComponentModel;

namespace Extension.Elvotix.Description.Binary.Layout
{
    public enum InstructionBits
    {
        INSTRUCTION = 0xFF00,
        INSTRUCTION_CHILD_END = 0x0000,
        INSTRUCTION_CHILD_SEQUENCE = 0x0001,
        INSTRUCTION_CHILD_SET = 0x0002,
        INSTRUCTION_COMBINED = 0x0004,
        INSTRUCTION_LARGE_COUNT = 0x0008,
    }
}
