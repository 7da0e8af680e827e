/*
 * A Container nests further containers and components, forming a layout tree whose orientation
 * comes from layoutType.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class Container
    {
        public List<Container> containers;
        public List<Component> components;
        public int width;
        public string bgColour;
        public string layoutType;

        public ContainerOrientation getContainerOrientation()
        {
            switch (layoutType)
            {
                case "vertical":
                    return ContainerOrientation.Vertical;
                case "horizontal":
                    return ContainerOrientation.Horizontal;
                default:
                    // Any value other than "horizontal", including null, falls back to vertical.
                    return ContainerOrientation.Vertical;
            }
        }
    }
}
