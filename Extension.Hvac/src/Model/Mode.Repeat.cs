/*
 * Defines three modes, each with a Description attribute holding its display text.
 */
using System.ComponentModel;

namespace Extension.Hvac.Model
{
    public enum Mode
    {
        [Description("HCC₂")]
        HCC2,

        [Description("HC")]
        HC,

        [Description("CC")]
        CC,
    }
}
