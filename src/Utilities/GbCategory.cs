/*
 * Category tree node whose children the presenter lists as subcategories.
 */
using System.Collections.Generic;
namespace Utilities
{
    public class GbCategory
    {
        public string categoryName;
        public int categoryId;
        public List<GbCategory> childCategories;
    }
}
