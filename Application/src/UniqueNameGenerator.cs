/*
 * Makes a name that is not yet taken by adding a number: "New connection", then
 * "New connection 2", "New connection 3", ...
 */
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Application
{
    public static class UniqueNameGenerator
    {
        public static string GenerateUniqueName(object baseText, IEnumerable<string> existingNames)
        {
            var baseName = baseText.ToString();
            var names = new HashSet<string>(existingNames.Where(name => name != null));
            if (!names.Contains(baseName))
                return baseName;
            var number = 2;
            while (names.Contains($"{baseName} {number}"))
                number++;
            return $"{baseName} {number}";
        }
    }
}
