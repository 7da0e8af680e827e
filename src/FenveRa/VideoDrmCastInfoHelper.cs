/*
 * Builds a DASH MediaInfo from a CastMediaModel in the same way as the plain video helper, and
 * adds the model's session, merchant and user ids as JSON custom data; getAppId returns a fixed
 * app id.
 */
using Android.Gms.Cast;
using Java.Lang;
using Org.Json;

namespace FenveRa
{
    public class VideoDrmCastInfoHelper : Object, ICastInfoHelper
    {
        private readonly CastMediaModel model;
        private readonly string appId;
        private readonly string contentType;

        public VideoDrmCastInfoHelper(CastMediaModel model)
        {
            this.model = model;
            contentType = "application/dash+xml";
            appId = "YOUR_CAST_DRM_APP_ID";
        }

        public MediaInfo getMediaInfo()
        {
            var movieMetadata = new MediaMetadata(MediaMetadata.MediaTypeMovie);
            movieMetadata.PutString(MediaMetadata.KeyTitle, model.title);

            // The custom data carries exactly these three model fields, under these key names.
            JSONObject jsonObj = new JSONObject();
            jsonObj.Put("sessionId", model.sessionId);
            jsonObj.Put("merchant", model.merchant);
            jsonObj.Put("userId", model.userId);

            MediaInfo mediaInfo = new MediaInfo.Builder(model.contentUrl)
                .SetContentType(contentType)
                .SetMetadata(movieMetadata)
                .SetStreamType(MediaInfo.StreamTypeNone)
                .SetCustomData(jsonObj)
                .Build();

            return mediaInfo;
        }

        public string getAppId()
        {
            return appId;
        }
    }
}
