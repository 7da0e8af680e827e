/*
 * Holds the plain fields the cast media helpers read: a title and URLs for playback, plus session,
 * merchant and user ids.
 */
namespace FenveRa
{
    public class CastMediaModel
    {
        public string title;
        public string contentUrl;
        public string thumbUrl;
        public string sessionId;
        public string merchant;
        public string userId;

        public CastMediaModel()
        {
        }
    }
}
