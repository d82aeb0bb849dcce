/*
 * Orders objects by the PriorityOfDisplay attribute on their classes, lowest first; an object
 * without the attribute comes last.
 */
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Utils
{
    public static class PriorityOfDisplayExtensions
    {
        public static IEnumerable<T> OrderByUsingPriorityAttribute<T>(this IEnumerable<T> items)
        {
            return items.OrderBy(item => ReflectionUtils.ExtractAttributeFromObject<PriorityOfDisplayAttribute>(item)?.Priority ?? int.MaxValue);
        }
    }
}
