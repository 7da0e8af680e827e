/*
 * Holds two strings per channel: a primary colour and a file name.
 */
namespace Utilities
{
    public class ChannelDetails
    {
        public string primaryColour;
        public string fileName;
    }
}
