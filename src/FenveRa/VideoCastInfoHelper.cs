/*
 * Turns a CastMediaModel into the MediaInfo a cast launch needs, a movie with the model's title at
 * its content URL. Through ICastInfoHelper it also supplies a fixed app id and the MP4 content
 * type.
 */
using Android.Gms.Cast;
using Java.Lang;

namespace FenveRa
{
    public class VideoCastInfoHelper : Object, ICastInfoHelper
    {
        private readonly CastMediaModel model;

        private readonly string appId;
        private readonly string contentType;

        public VideoCastInfoHelper(CastMediaModel model)
        {
            this.model = model;
            contentType = "video/mp4";
            appId = "CC1AD845";
        }

        public MediaInfo getMediaInfo()
        {
            var movieMetadata = new MediaMetadata(MediaMetadata.MediaTypeMovie);
            movieMetadata.PutString(MediaMetadata.KeyTitle, model.title);

            // Only the title and content URL come from the model; the stream type is set to
            // StreamTypeNone.
            return new MediaInfo.Builder(model.contentUrl)
                .SetContentType(contentType)
                .SetMetadata(movieMetadata)
                .SetStreamType(MediaInfo.StreamTypeNone)
                .Build();
        }

        public string getAppId()
        {
            return appId;
        }
    }
}
