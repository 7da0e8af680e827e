/*
 * One order line holding a product id, a quantity and the chosen attributes.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class GbProductOrder
    {
        public int productId;
        public int quantity;
        public List<GbProductAttribute> attributes;
    }
}
