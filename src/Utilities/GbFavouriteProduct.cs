/*
 * Product that also carries its favourite record id, used for removal.
 */
using System;
namespace Utilities
{
    public class GbFavouriteProduct : GbProduct
    {
        public String id;

        public GbFavouriteProduct() : base()
        {
        }
    }
}
