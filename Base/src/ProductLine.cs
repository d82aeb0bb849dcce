/*
 * One product line of a range and the firmwares it is supported with. Two lines with the same name
 * are the same line, so ranges merged from several extensions list each line once.
 */
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Base
{
    public class ProductLine
    {
        public ProductLine(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IEnumerable<string> SupportedFirmwares { get; set; } = Enumerable.Empty<string>();

        public override bool Equals(object obj)
        {
            return obj is ProductLine other && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
