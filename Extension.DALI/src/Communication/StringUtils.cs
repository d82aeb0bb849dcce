/*
 * Text helpers for output labels, bit lists and localized yes/no answers.
 */
using System.Linq;
using lanleLor.Base;
using Extension.DALI.Localization;
using lanleLor.Utils;

namespace Extension.DALI.Communication
{
    public static class StringUtils
    {
        public static string CreateOutputLabel(int offset)
        {
            return $"{LocalizableStrings.Messages["Output"]} {'A'.Offset(offset)}";
        }

        public static string GetIndexesOfSetBits(this ushort value)
        {
            // Checks bits 0 to 15 and joins the set ones with commas, so 0x0105 gives "0,2,8" and
            // 0 gives an empty string.
            return string.Join(",", Enumerable.Range(0, 16).Where(shift => (value & (1 << shift)) != 0));
        }

        public static string Render(bool value) => !value ? lanleLor.Base.Localization.LocalizableStrings.Instance["MessageBoxNo"] : lanleLor.Base.Localization.LocalizableStrings.Instance["MessageBoxYes"];
    }
}
