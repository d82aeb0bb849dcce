/*
 * Builds a text dump of a CommonData's read values, writing a "key:" line for each entry followed
 * by its value or values.
 */
using System.Collections;

namespace lanleLor.Base
{
    public static class CommonDataUtils
    {
        public static string Dump(CommonData commonData)
        {
            var result = string.Empty;
            foreach (string element in commonData.ReadAsDictionary.Keys)
            {
                var value = commonData.ReadAsDictionary[element];
                result += "key:" + element + "\n";

                // Strings are IEnumerable too, so a string value such as "abc" takes this branch
                // and prints "value:" followed by a, b and c on separate lines.
                if (value is IEnumerable)
                {
                    result += "value:\n";

                    foreach (var i in value as IEnumerable)
                    {
                        result += i + "\n";
                    }

                    result += "\n";
                }
                else
                {
                    // Null entries print as NULL so that every key still gets a value line.
                    if (value == null)
                    {
                        result += "NULL \n";
                    }
                    else
                    {
                        result += value + "\n";
                    }
                }
            }

            return result;
        }
    }
}
