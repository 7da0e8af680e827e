/*
 * One purchasable combination: its own product id as text and the option-group/option id pairs it
 * is made of. addToOrder parses that id to an int.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utilities
{
    public class ProductProperty
    {
        public string productId;
        public List<GbProductAttribute> attributes;

        public ProductProperty()
        {
        }
    }
}
