/*
 * Builds dotted text keys from an Operation and optional extra parts, each formatted with its own
 * ToString and joined by dots.
 */
namespace lanleLor.Quasator.Model
{
    internal static class ExtensionMethods
    {
        public static string Render(this Operation operation)
        {
            return operation.ToString();
        }

        public static string Render(this Operation operation, Meter meter)
        {
            return string.Format("{0}.{1}", operation, meter);
        }

        public static string Render(this Operation operation, int index)
        {
            return string.Format("{0}.{1}", operation, index);
        }

        /// <summary>
        /// A bool renders as True or False, so Render(op, 2, true) gives the operation's text
        /// followed by .2.True.
        /// </summary>
        public static string Render(this Operation operation, int index, bool state)
        {
            return string.Format("{0}.{1}.{2}", operation, index, state);
        }

        public static string Render(this Operation operation, int index, ValueType valueType)
        {
            return string.Format("{0}.{1}.{2}", operation, index, valueType);
        }


    }
}
