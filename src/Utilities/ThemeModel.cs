/*
 * Plain data holders for a theme and its tiles, with no behaviour of their own. A ThemeModel
 * carries its tiles in themeTiles.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class ThemeModel
    {
        public ThemeType type;
        public string name { get; set; }
        public string description { get; set; }
        public string image { get; set; }
        public string colour { get; set; }
        public int themeTypeId { get; set; }
        public List<ThemeTile> themeTiles { get; set; }
    }

    /// <summary>
    /// Each tile points to a system function by name and id, and it can also name a category and a
    /// button type.
    /// </summary>
    public class ThemeTile
    {
        public string name { get; set; }
        public string image { get; set; }
        public int order { get; set; }
        public string systemFunctionName { get; set; }
        public int systemFunctionId { get; set; }
        public string categoryId;
        public string categoryName;
        public ButtonType buttonType;

    }
}
