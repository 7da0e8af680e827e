/*
 * Data shapes for a layout item: Component holds display properties plus an optional action and
 * its ActionData, and its two methods turn string fields into enums.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class ActionData
    {
        public string episodeName;
        public string translationId;
        public string episodeId;
        public bool voucherOnly;
    }

    public class Component
    {
        public string type;
        public string text;
        public string textColor;
        public string font;
        public int fontSize;
        public string imageUrl;
        public string action;
        public ActionData actionData;
        public string bulletUrl;
        public int weight;
        public string background;
        public string style;
        public int width;
        /// <summary>
        /// Kept as a list of floats; no fixed length is enforced here.
        /// </summary>
        public List<float> margins;
        public string alignment;

        /// <summary>
        /// Matching is exact and case-sensitive, so null, an unknown value or a differently cased
        /// one such as "Center" maps to ComponentAlignment.None.
        /// </summary>
        public ComponentAlignment getAlignment()
        {
            switch (alignment)
            {
                case "center":
                    return ComponentAlignment.Center;
                case "left":
                    return ComponentAlignment.Left;
                case "right":
                    return ComponentAlignment.Right;
                case "top":
                    return ComponentAlignment.Top;
                case "bottom":
                    return ComponentAlignment.Bottom;
                default:
                    return ComponentAlignment.None;
            }
        }

        /// <summary>
        /// Same exact-match rule as getAlignment: null or any unlisted type string, for example
        /// "Text", yields ComponentType.None rather than an exception.
        /// </summary>
        public ComponentType getComponentType()
        {
            switch (type)
            {
                case "text":
                    return ComponentType.Text;
                case "image":
                    return ComponentType.Image;
                case "bullet":
                    return ComponentType.Bullet;
                case "button":
                    return ComponentType.Button;
                case "line":
                    return ComponentType.Line;
                case "hyperlink":
                    return ComponentType.Hyperlink;
                default:
                    return ComponentType.None;
            }
        }
    }
}
