/*
 * Product record with JSON-mapped option groups and purchasable combinations. The copy constructor
 * gives the presenter its own GbProduct object while it shares the source's lists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utilities
{
    
    public class GbProduct
    {
        public int productId;
        public String sku;
        public String size;
        public String productName;
        public String categoryName;
        public int categoryId;
        public String description;
        public string thumbUrl;
        public string mediumUrl;
        public string largeUrl;
        public List<GbProductAttribute> selectedAttributes;

        /// <summary>
        /// Json.NET fills this from the key "attributes". selectedAttributes is a separate list
        /// that holds the user's choices.
        /// </summary>
        [JsonProperty(PropertyName = "attributes")]
        public List<GbOptionGroup> optionGroups;
        public List<ProductProperty> combinations; // e.g. available color-size combinations

        /// <summary>
        /// List fields are assigned by reference, so the copy and its source share the same lists
        /// and the objects in them.
        /// </summary>
        public GbProduct(GbProduct product)
        {
            productId = product.productId;
            sku = product.sku;
            productName = product.productName;
            categoryName = product.categoryName;
            categoryId = product.categoryId;
            description = product.description;
            thumbUrl = product.thumbUrl;
            mediumUrl = product.mediumUrl;
            largeUrl = product.largeUrl;
            selectedAttributes = product.selectedAttributes;
            optionGroups = product.optionGroups;
            combinations = product.combinations;
        }
        /// <summary>
        /// Json.NET uses a public parameterless constructor when one exists, and GbFavouriteProduct
        /// chains to it.
        /// </summary>
        public GbProduct()
        {
            
        }
    }
}
