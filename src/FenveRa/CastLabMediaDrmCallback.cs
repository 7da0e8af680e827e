/*
 * Fetches Widevine licences for ExoPlayer from a DRMtoday licence proxy and handles device
 * provisioning requests. ExecuteKeyRequest posts the player's key request with OkHttp, tagged with
 * a random request id, optional asset and variant ids and a Base64 custom-data header built from
 * user, session and merchant. It then decodes the Base64 licence from the JSON reply. Any failure
 * returns an empty array and starts checkForDeviceLimits, which asks the player API for the
 * session's limits and shows a dialog whose button finishes the activity. ExecuteProvisionRequest
 * instead goes through ExecutePost, which posts via an ExoPlayer data source and follows up to
 * five 307/308 redirects itself.
 */
namespace FenveRa
{
    using Android.Net;
    using Android.Util;
    using Com.Google.Android.Exoplayer2.Drm;
    using Com.Google.Android.Exoplayer2.Upstream;
    using DecoupledUtilities;
    using Java.IO;
    using Java.Lang;
    using Java.Util;
    using Org.Json;
    using Square.OkHttp;
    using System.Collections.Generic;
    using static System.ObservableExtensions;
    using System.Text;
    using Utilities;
    using Uri = Android.Net.Uri;
    using Base64 = Android.Util.Base64;
    using StringBuilder = Java.Lang.StringBuilder;

    public class CastLabMediaDrmCallback : Java.Lang.Object, IMediaDrmCallback
    {
        /// <summary>
        /// Licence proxy URLs for three DRMtoday environments, each passed through
        /// BuildConfig.onServer; the URL actually used is the one given to the constructor.
        /// </summary>
        public static readonly string DRMTODAY_PRODUCTION = Utilities.BuildConfig.onServer("https://lic.drmtoday.com/license-proxy-widevine/cenc/");
        public static readonly string DRMTODAY_STAGING = Utilities.BuildConfig.onServer("https://lic.staging.drmtoday.com/license-proxy-widevine/cenc/");
        public static readonly string DRMTODAY_TEST = Utilities.BuildConfig.onServer("https://lic.test.drmtoday.com/license-proxy-widevine/cenc/");


        private static readonly string TAG = "DrmCallback";
        private static readonly string DRMTODAY_ASSET_ID_PARAM = "assetId";
        private static readonly string DRMTODAY_VARIANT_ID_PARAM = "variantId";
        private static readonly string DRMTODAY_LOG_REQUEST_ID_PARAM = "logRequestId";
        /// <summary>
        /// Number of random bytes in each logRequestId; generateRequestId turns them into twice as
        /// many hex characters.
        /// </summary>
        private static readonly int REQUEST_ID_SIZE = 16;

        /// <summary>
        /// Upper bound on 307/308 responses ExecutePost will follow before rethrowing.
        /// </summary>
        private const int MAX_MANUAL_REDIRECTS = 5;

        private string drmTodayUrl = null;
        private string assetId = null;
        private string variantId = null;
        private string merchant = null;
        private string userId = null;
        private string sessionId = null;
        private string authToken = null;

        private ExoPlayerActivity context;
        private DefaultHttpDataSourceFactory dataSourceFactory = null;

        /// <summary>
        /// The dialog most recently shown by checkForDeviceLimits, kept so closeDialogAndActivity
        /// can dismiss it before finishing the activity.
        /// </summary>
        private CustomDialogFragment currentDialog;

        public CastLabMediaDrmCallback(ExoPlayerActivity context, DefaultHttpDataSourceFactory dataSourceFactory, string drmTodayUrl, string merchant, string assetId, string variantId, string userId, string sessionId, string authToken = null)
        {
            this.context = context;
            this.dataSourceFactory = dataSourceFactory;
            this.drmTodayUrl = drmTodayUrl;
            this.merchant = merchant;
            this.assetId = assetId;
            this.variantId = variantId;
            this.userId = userId;
            this.sessionId = sessionId;
            this.authToken = authToken;

            // Fields are assigned first and checked afterwards. URL, merchant, user and session
            // are required, while assetId, variantId and authToken may be null and are then left
            // out of the request.
            if (string.IsNullOrEmpty(drmTodayUrl))
            {
                throw new IllegalArgumentException("No valid DRMtoday backend URL specified!");
            }
            if (string.IsNullOrEmpty(merchant))
            {
                throw new IllegalArgumentException("No valid merchant specified!");
            }
            if (string.IsNullOrEmpty(userId))
            {
                throw new IllegalArgumentException("No valid userId specified!");
            }
            if (string.IsNullOrEmpty(sessionId))
            {
                throw new IllegalArgumentException("No valid sessionId specified!");
            }
        }

        public byte[] ExecuteProvisionRequest(UUID uuid, IExoMediaDrmProvisionRequest request)
        {
            // The provisioning payload travels in the URL as ASCII text under signedRequest,
            // appended with '&' to the default URL, and the POST body itself is empty.
            string url = request.DefaultUrl + "&signedRequest=" + Encoding.ASCII.GetString(request.GetData());
            return ExecutePost(dataSourceFactory, url, new byte[0], null);
        }

        public byte[] ExecuteKeyRequest(UUID uuid, IExoMediaDrmKeyRequest request, string p2)
        {
            Dictionary<string, string> requestHeaders = null;

            Uri.Builder uriBuilder = Uri.Parse(this.drmTodayUrl).BuildUpon();
            // Each key request gets a fresh random logRequestId; assetId and variantId become
            // query parameters only when set.
            uriBuilder.AppendQueryParameter(DRMTODAY_LOG_REQUEST_ID_PARAM, generateRequestId());
            if (assetId != null) uriBuilder.AppendQueryParameter(DRMTODAY_ASSET_ID_PARAM, assetId);
            if (variantId != null) uriBuilder.AppendQueryParameter(DRMTODAY_VARIANT_ID_PARAM, variantId);

            requestHeaders = new Dictionary<string, string>();
            // The custom data is the JSON from getCustomDataJSON, ASCII-encoded and then
            // Base64-encoded with NoWrap so the header value stays on one line.
            requestHeaders.Add("dt-custom-data", Base64.EncodeToString(Encoding.ASCII.GetBytes(getCustomDataJSON()), Base64Flags.NoWrap));
            if (authToken != null) requestHeaders.Add("x-dt-auth-token", authToken);
            requestHeaders.Add("Content-Type", "application/dash+xml");

            string url = uriBuilder.Build().ToString();

            byte[] result = new byte[0];

            try
            {
                // A new OkHttpClient is made for each key request, and Execute blocks the calling
                // thread until the response arrives.
                OkHttpClient client = new OkHttpClient();
                RequestBody requestBody = RequestBody.Create(MediaType.Parse("application/dash+xml"), request.GetData());

                HttpUrl urlRes = HttpUrl.Parse(url);
                Request.Builder builder = new Request.Builder().Url(urlRes);
                foreach (KeyValuePair<string, string> entry in requestHeaders)
                {
                    builder.AddHeader(entry.Key, entry.Value);
                }
                Request requestRes = builder
                        .Post(requestBody)
                        .Build();
                Response response = client.NewCall(requestRes).Execute();

                // Get the License (in the body)
                try
                {
                    // The body is expected to be a JSON object whose license field holds the
                    // Base64 licence; the decoded bytes are what the player receives.
                    result = Base64.Decode(new JSONObject(response.Body().String()).GetString("license"), Base64Flags.Default);
                }
                catch (JSONException e)
                {
                    // Response body is not JSON.
                    this.checkForDeviceLimits();
                }

            }
            catch (FileNotFoundException e2)
            {
                // No License found on DRMtoday backend
                this.checkForDeviceLimits();
            }
            catch (IOException e)
            {
                // DRMtoday returned a license error. Check HTTP response as the response body will
                // contain a more detailed message and error code!
                this.checkForDeviceLimits();
            }

            return result;
        }

        private void checkForDeviceLimits()
        {
            // Dialog choice, traced: a concurrent streams limit wins over a device limit. If
            // neither flag is set, or the limits call fails, the generic "License not found"
            // dialog is shown. Every dialog's only button runs closeDialogAndActivity, so
            // dismissing it always finishes the activity.
            var sessionObs = PlayerApi.getDeviceLimitObservable(this.sessionId);
            sessionObs.Subscribe((limits) =>
            {
                CustomDialogFragment dialog;
                if (limits.is_at_concurrent_streams_limit)
                {
                    dialog = new CustomDialogFragment.Builder("Streaming Limit Reached",
                        "You are presently playing this title on too many devices. Please stop your play on another device to continue.")
                        .firstButton("Ok", closeDialogAndActivity)
                        .build();
                }
                else if (limits.is_user_at_device_limit)
                {
                    dialog = new CustomDialogFragment.Builder("Device Limit Reached",
                        "You may only use 5 devices on your account at a time. You may reset this at the Settings page.")
                        .firstButton("Ok", closeDialogAndActivity)
                        .build();
                }
                else
                {
                    dialog = new CustomDialogFragment.Builder("Error", "License not found")
                        .firstButton("Ok", closeDialogAndActivity)
                        .build();
                }

                // Stored before showing so the button handler can find and dismiss this exact
                // dialog.
                currentDialog = dialog;
                UtilAndroid.showDialog(context, dialog, true);
            },
            error =>
            {
                // The limits could not be read either: the licence is still missing.
                currentDialog = new CustomDialogFragment.Builder("Error", "License not found")
                    .firstButton("Ok", closeDialogAndActivity)
                    .build();
                UtilAndroid.showDialog(context, currentDialog, true);
            });
        }

        private void closeDialogAndActivity()
        {
            // The dialog is dismissed only while it is visible; Finish runs regardless, so the
            // activity closes even if the dialog has already gone.
            if (currentDialog != null && currentDialog.IsVisible)
            {
                currentDialog.Dismiss();
            }

            context.Finish();
        }

        /// <summary>
        /// Builds the custom-data JSON object with userId, sessionId and merchant; any
        /// JSONException is rethrown as an unchecked RuntimeException that keeps the original as
        /// its cause.
        /// </summary>
        private string getCustomDataJSON()
        {
            JSONObject jsonObject = new JSONObject();

            try
            {
                jsonObject.Put("userId", userId);
                jsonObject.Put("sessionId", sessionId);
                jsonObject.Put("merchant", merchant);
                return jsonObject.ToString();
            }
            catch (JSONException e)
            {
                throw new RuntimeException("Unable to encode request data: " + e.Message, e);
            }
        }


        private static string generateRequestId()
        {
            // Example: random bytes 0x0a, 0xff and so on become "0aff...", giving a 32-character
            // lowercase hex string. The x2 format pads each byte to two digits, so the length is
            // always fixed.
            byte[] buffer = new byte[REQUEST_ID_SIZE];
            new Random().NextBytes(buffer);
            StringBuilder result = new StringBuilder(buffer.Length * 2);
            foreach (byte b in buffer)
            {
                result.Append(string.Format("{0:x2}", b & 255));
            }
            return result.ToString();
        }

        /// <param name="dataSourceFactory">The factory from which the <see cref="HttpDataSource"/> to execute the request will be
        /// obtained.</param>
        /// <param name="url">The request URL.</param>
        /// <param name="data">The request body, or null.</param>
        /// <param name="requestProperties">Request properties, or null.</param>
        /// <returns>The response data.</returns>
        /// <exception cref="System.IO.IOException">If there was an error making the request.</exception> 
        private static byte[] ExecutePost(DefaultHttpDataSourceFactory dataSourceFactory, string url,
                                                byte[] data, Dictionary<string, string> requestProperties)
        {
            // Properties are set once on this one data source, so they apply to the first request
            // and to every redirected retry alike.
            DefaultHttpDataSource dataSource = dataSourceFactory.CreateDataSource() as DefaultHttpDataSource;
            if (requestProperties != null)
            {
                foreach (string key in requestProperties.Keys)
                {
                    dataSource.SetRequestProperty(key, requestProperties[key]);
                }
            }

            int manualRedirectCount = 0;
            // Each pass builds a new DataSpec for the current url with the same body and gzip
            // allowed, and reads the whole response into a byte array; only a 307 or 308 loops
            // back.
            while (true)
            {
                DataSpec dataSpec = new DataSpec(Uri.Parse(url), data, 0, 0, -1, null, DataSpec.FlagAllowGzip);
                DataSourceInputStream inputStream = new DataSourceInputStream(dataSource, dataSpec);
                
                try
                {
                    return UtilAndroid.ToByteArray(inputStream);
                }
                catch (HttpDataSourceInvalidResponseCodeException e)
                {
                    // For POST requests, the underlying network stack will not normally follow 307 or 308 redirects automatically. The redirect response supplies a new URL and headers
                    // indicating how and where the request must be retransmitted.
                    if ((e.ResponseCode != 307 && e.ResponseCode != 308) || manualRedirectCount++ >= MAX_MANUAL_REDIRECTS)
                    {
                        // We're not able to execute the redirect, so re-throw the exception.
                        throw e;
                    }
                    // Redirect count trace: the check reads the count, then increments it, and
                    // short-circuiting means it does so only for 307/308. Counts 0 to 4 pass, so
                    // five redirects are followed and a sixth rethrows. A missing Location leaves
                    // url null, which also rethrows.
                    var redirect = GetRedirectUrl(e);
                    url = redirect;
                    if (url == null) throw e;
                    // We've obtained the redirect URL. Execute the POST request again.
                }
                finally
                {
                    // Runs on success, on rethrow and before each retry, so every attempt's stream
                    // is closed.
                    UtilAndroid.CloseQuietly(inputStream);
                }
            }
        }

        /// <summary>
        /// Extracts the redirected URL from an <see cref="HttpDataSourceInvalidResponseCodeException"/>.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>The redirected URL, or null if it was unable to be extracted.</returns>
        private static string GetRedirectUrl(HttpDataSourceInvalidResponseCodeException exception)
        {


            // Takes the Location entry from the exception's header map and returns its first
            // value, but only when that entry is a non-empty List<string>. Any other shape gives
            // null, which makes ExecutePost rethrow.
            if (exception.HeaderFields != null)
            {
                System.Collections.IDictionary map = exception.HeaderFields;
                var array = map["Location"];
                if (array != null)
                {
                    var l = array as List<string>;
                    if (l != null)
                    {
                        if (l.IsNotNullOrEmpty()) return l[0];
                    }
                }
            }

            return null;
        }
    }
}
