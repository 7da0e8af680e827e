/*
 * Plain data holder with five string fields; ids and timestamps stay as text, not parsed.
 */
namespace DecoupledUtilities
{
    public class AddFavouriteResult
    {
        public string id;
        public string createdAt;
        public string updatedAt;
        public string userId;
        public string productId;
    }
}
