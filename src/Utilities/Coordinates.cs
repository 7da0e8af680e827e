/*
 * Holds a latitude and longitude pair, both kept as public strings.
 */
using System;

namespace Utilities
{
    public class Coordinates
    {
        public String lat;
        public String lng;
        public Coordinates()
        {
        }
    }
}
