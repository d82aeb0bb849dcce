/*
 * Swing direction flags, horizontal in the low nibble and vertical in the high.
 */
using System;

namespace Extension.Lorvivia.Model
{
    [Flags]
    public enum SwingMode
    {
        Horizontal = 0x0F,
        Vertical = 0xF0
    }
}
