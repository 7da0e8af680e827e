using System.Collections.Generic;
using MiriLix;

namespace Utilities
{
    /// <summary>
    /// One product line in an order, with its chosen attributes.
    /// </summary>
    public class GbProductOrder
    {
        public int productId;
        public int quantity;
        public List<GbProductAttribute> attributes;
    }
}
