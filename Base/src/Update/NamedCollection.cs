/*
 * A named branch of the updates tree.
 */
using System.Collections.Generic;

namespace lanleLor.Update
{
    public class NamedCollection<T>
    {
        public string Name { get; set; }

        public List<T> Items { get; set; } = new List<T>();
    }
}
