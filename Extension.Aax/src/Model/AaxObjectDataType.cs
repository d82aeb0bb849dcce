/*
 * Enumerates object value encodings by width and sign, each labelled with its DPT code through a
 * Description attribute.
 */
using System.ComponentModel;

namespace lanleLor.Aax.Model
{
    public enum AaxObjectDataType
    {
        [Description("DPT 5.005")]
        BIT8_UNSGINED_DPT_5_005,
        [Description("DPT 5.001")]
        BIT8_UNSGINED_DPT_5_001,
        [Description("DPT 6.010")]
        BIT8_SIGNED,
        [Description("DPT 7.001")]
        BIT16_UNSIGNED,
        [Description("DPT 8.001")]
        BIT16_SIGNED,
        /// <summary>
        /// The 9.0XX and 14.0XX labels name a whole DPT family, not one subtype.
        /// </summary>
        [Description("DPT 9.0XX")]
        BIT16_FLOAT,
        [Description("DPT 14.0XX")]
        BIT32_FLOAT,
    }
}
