/*
 * Searches content across a list of channel partner ids and flattens the typed result groups into
 * one list of SearchItem. getSearchChannels picks the ids to search from feature flags.
 * getSearchResults sends them comma-joined in one blocking GET on subscribe, and combineSearch
 * maps each group through SearchItemMapper. Parsing or mapping failures are posted to ErrorBus and
 * passed to OnError.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

using System.IO;

using DecoupledUtilities;
using System.Reactive.Disposables;
using System.Reactive.Subjects;



namespace Utilities
{
    public static class VodSearchApi
    {

        public static IObservable<List<SearchItem>> getSearchResults(string keyword, List<string> channelList)
        {
            return Observable.Create<List<SearchItem>>((observer) =>
            {
                try
                {
                    string data;
                    string channelParam = "";
                    // Joins the ids with a comma after every element except the last: ["12", "34"]
                    // gives "12,34", and an empty list gives an empty parameter.
                    foreach (string s in channelList)
                    {
                        channelParam += s;
                        if (channelList.IndexOf(s) != channelList.Count - 1)
                        {
                            channelParam += ",";
                        }
                    }

                    // Uri.EscapeDataString throws on a null keyword, which then goes to ErrorBus and
                    // the subscriber.
                    data = RestClient.GET(Constants.api + "/search?" + AppTypeConfig.getAppType() + "&keyword=" + Uri.EscapeDataString(keyword) + "&channelPartnerIds=" + channelParam + "&" + AppTypeConfig.getAppType(), 4);
                    SearchData searchData = JsonUtil.ParseObjectFromJson<SearchData>(data);
                    // The same channel list is passed on so SearchItemMapper can use it for each
                    // result.
                    List<SearchItem> list = combineSearch(searchData, channelList);

                    observer.OnNext(list);
                    observer.OnCompleted();
                }
                catch (Exception ex)
                {
                    ErrorBus.postEvent(ex);
                    observer.OnError(ex);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// With communityHomepage set, the list is built in a fixed order. The first custom
        /// resource id comes first, then the fixed ids allowed by showResonate and hideMirilix, and
        /// churchId always comes last. Otherwise the list holds only the current user's channel id.
        /// </summary>
        public static List<string> getSearchChannels(SystemFunction function, SystemConfig systemConfig, string churchId)
        {
            List<string> dataList = new List<string>();
            if (function.communityHomepage)
            {
                // The && short-circuits, so resource[0] is read only when customResources is on.
                // The inequality keeps churchId from appearing twice, since it is added below
                // anyway.
                if (function.customResources && systemConfig.resource[0].configValue != churchId)
                {
                    dataList.Add(systemConfig.resource[0].configValue);
                }
                if (function.showResonate)
                {
                    dataList.Add("241931");
                }
                if (!function.hideMirilix)
                {
                    dataList.Add("1486");
                }
                dataList.Add(churchId);
            }
            else
            {
                dataList.Add(User.getCurrentChannel().id);
            }

            return dataList;
        }

        public const string ITEM_TYPE_MOVIE = "Movies";
        public const string ITEM_TYPE_SEASON = "Seasons";
        public const string ITEM_TYPE_EPISODE = "Episodes";
        public const string ITEM_TYPE_SERIES = "Series";
        public const string ITEM_TYPE_ARTICLES = "Articles";

        /// <summary>
        /// Appends results group by group in a fixed order: movies, seasons, episodes, mini media
        /// series, then articles. A null group throws here, and getSearchResults catches it.
        /// </summary>
        private static List<SearchItem> combineSearch(SearchData data, List<string> channelPartners)
        {
            List<SearchItem> list = new List<SearchItem>();
            foreach (SearchItemResult d in data.movies)
            {
                list.Add(SearchItemMapper.SearchItemResultToSearchItem(channelPartners, d));
            }
            foreach (SearchItemResult d in data.seasons)
            {
                list.Add(SearchItemMapper.SearchItemResultToSearchItem(channelPartners, d));
            }
            foreach (SearchItemResult d in data.episodes)
            {
                list.Add(SearchItemMapper.SearchItemResultToSearchItem(channelPartners, d));
            }
            foreach (SearchItemResult d in data.miniMediaSeries)
            {
                list.Add(SearchItemMapper.SearchItemResultToSearchItem(channelPartners, d));
            }
            foreach (SearchItemResult d in data.articles)
            {
                list.Add(SearchItemMapper.SearchItemResultToSearchItem(channelPartners, d));
            }
            return list;
        }

    }
}
