/*
 * Plain field holder for one button: name, order, replacement name and per-platform icons.
 */
using Newtonsoft.Json;

namespace Utilities
{
    public class ButtonPosition
    {
        public string name;

        public int order;

        public string replaceName;

        public string androidIcon;

        public string appleIcon;
    }
}
