/*
 * Asks the API whether the given app version is still accepted for a channel and returns the
 * answer as an observable VersionCheck; without a connection it reports a non-expired check.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DecoupledUtilities;


namespace Utilities
{

    public class VersionCheckRepository
    {
        private static VersionCheckRepository instance;

        public static VersionCheckRepository Instance {
            get
            {
                if (instance == null)
                {
                    instance = new VersionCheckRepository();
                }
                return instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private VersionCheckRepository()
        {
        }

        public IObservable<VersionCheck> getVersionChecker(String version, String channelId)
        {
            if (InternetCheck.hasInternet())
            {
                // The value from AppTypeConfig.getAppType() is appended after & as the rest of the
                // query string.
                String url = Constants.api + "/app/" + version + "/check?channelPartnerId=" + channelId + "&" + AppTypeConfig.getAppType();

                var res = RestClient.GET(url, 4);
                var test = JsonUtil.ParseObjectFromJson<VersionCheck>(res);

                return ApiUtil.GetApiCallObservable<VersionCheck>(url, ErrorHandleType.ToErrorBus);
            }
            else
            {
                // Offline, callers see isExpired false.
                return Observable.Return(new VersionCheck
                {
                    isExpired = false
                });
            }
        }
    }
}
