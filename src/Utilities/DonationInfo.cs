/*
 * Holds a donation prompt's message, button label and appeal id.
 */
namespace Utilities
{
    public class DonationInfo
    {
        public string message;
        public string buttonName;
        public string appealId;
    }
}
