/*
 * Turns LogicType values into display text. Render gives an uppercase label, using a localized
 * message for Threshold and a fixed label for Bit1Inverter. GetSymbol gives the short gate symbol
 * for And, Or, Xor and Bit1Inverter.
 */
using Extension.Elvotix.Localization;

namespace Extension.Elvotix.Model
{
    public static class LogicTypeExtensionMethods
    {
        public static string Render(this LogicType logicType)
        {
            switch (logicType)
            {
                case LogicType.Threshold:
                    return LocalizableStrings.Messages["Threshold"].ToString();
                case LogicType.Bit1Inverter:
                    return "1 BIT INVERTER";
                default:
                    // Any other value falls back to its enum name in upper case, so And renders as
                    // AND.
                    return logicType.ToString().ToUpper();
            }
        }

        public static string GetSymbol(this LogicType logicType)
        {
            switch (logicType)
            {
                case LogicType.And:
                    return "&";
                case LogicType.Or:
                    return "≥1";
                case LogicType.Xor:
                    return "=1";
                case LogicType.Bit1Inverter:
                    return "1";
                default:
                    // Values without a symbol fall back to the enum name unchanged, so Threshold
                    // gives its own name rather than a symbol.
                    return logicType.ToString();
            }
        }
    }
}
