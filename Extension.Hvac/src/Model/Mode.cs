/*
 * Operating modes whose Description attributes give the display text; the text for HCC2 uses a
 * subscript two.
 */
using System.ComponentModel;

namespace Extension.Hvac.Model
{
    public enum Mode
    {
        [Description("HCC₂")]
        HCC2 = 0,
        [Description("HC")]
        HC = 1,
        [Description("CC")]
        CC = 2,
    }
}
