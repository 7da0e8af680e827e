/*
 * Plain data holder pairing a url with an access-code validity flag.
 */
namespace Utilities
{
    public class EntertainmentModel
    {
        public string url;
        public bool validAccessCode;
    }
}
