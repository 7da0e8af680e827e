/*
 * Wraps a list of products returned as one result.
 */
using System.Collections.Generic;
namespace Utilities
{
    public class GbProductSearchResult
    {
        public List<GbProduct> products;
    }
}
