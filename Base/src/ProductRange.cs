/*
 * A named product range and the product lines in it, as the supported-devices list shows them.
 */
using System.Collections.Generic;

namespace lanleLor.Base
{
    public class ProductRange
    {
        public ProductRange(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public List<ProductLine> Products { get; set; } = new List<ProductLine>();
    }
}
