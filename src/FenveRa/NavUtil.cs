/*
 * Works out which fragment an activity opens first, paired with a tag string, and returns both as
 * an observable. Without launch extras it builds the tab for the saved tab position. With extras
 * it reads a destination name and a data value and builds the matching screen. Most destinations
 * emit a ready fragment at once through Observable.Return. The series and article destinations
 * emit only after another observable produces a container or an article. Unknown or missing
 * destinations fall back to the saved tab.
 */
using System;
using Android.OS;
using AndroidX.Fragment.App;
using Utilities;
using System.Reactive.Linq;

namespace FenveRa
{
    public static class NavUtil
    {

        /// <summary>
        /// Callers subscribe to the result to get the fragment and its tag; the tag is usually the
        /// destination name itself, with the exceptions noted below.
        /// </summary>
        public static IObservable<(Fragment, string)> getStartingData(Android.OS.Bundle extras, int savedTabPosition) {
            Fragment startingFragment;

            // The saved tab is looked up before extras are checked, so savedTabPosition must index
            // the main button list on every call, even when extras pick another screen.
            NavButton navButton = NavDelegate.getInstance().getMainButtons()[savedTabPosition];

            // A launch without extras opens the saved tab's own screen, tagged by its button type.
            if (extras == null)
            {
                Fragment fragment = NavButtonManager.createTab(navButton.type);
                string tag = NavButtonManager.GetTagForButtonType(navButton.type);
                return Observable.Return((fragment, tag));
            }

            // A Bundle returns null for an absent key, and a C# switch sends a null string to
            // default, so extras lacking nav_start_fragment also open the saved tab.
            string startFragment = extras.GetString("nav_start_fragment");
            string startDataValue = extras.GetString("nav_start_data");

            switch (startFragment)
            {
                case "movie_fragment":
                {
                    startingFragment = MovieFragment.newInstance(startDataValue);
                    return Observable.Return((startingFragment, "movie_fragment"));
                }
                case "season_fragment":
                {
                    startingFragment = SeasonFragment.newInstance(startDataValue, false);
                    return Observable.Return((startingFragment, "season_fragment"));
                }
                case "episode_fragment":
                {
                    startingFragment = SeasonEpisodeFragment.newInstance(startDataValue);
                    return Observable.Return((startingFragment, "episode_fragment"));
                }
                case "series_fragment":
                {


                    // The series destination depends on whether a flex layout container exists for
                    // the id, so it maps the repository observable instead of returning at once.
                    return Utilities.FlexLayoutRepository.Instance.getContainer(startDataValue)

                        .SelectMany( ctn =>
                        {
                            // With no container it uses the plain series screen; with one it uses
                            // the flex layout screen and the tag "flex_layout_fragment" instead of
                            // "series_fragment".
                            if (ctn == null)
                            {
                                startingFragment = SeriesFragment.NewInstance(startDataValue);
                                return Observable.Return((startingFragment, "series_fragment"));
                            } 
                            else 
                            {
                                startingFragment = FlexLayoutFragment.newInstance(ctn); 
                                return Observable.Return((startingFragment, "flex_layout_fragment"));
                            }
                        });
                }
                case "web_fragment_Pdf":
                {
                    // The data value is passed through UtilAndroid.getPdfLink before it reaches
                    // the web fragment.
                    startingFragment = WebFragment.newInstance(WebFragmentType.Pdf, UtilAndroid.getPdfLink(startDataValue),
                            false);
                    return Observable.Return((startingFragment, "web_fragment_Pdf"));
                }
                case "event_detail_fragment":
                {
                    startingFragment = EventDetailFragment.newInstance(startDataValue);
                    return Observable.Return((startingFragment, "event_detail_fragment"));
                }
                case "article_detail_fragment":
                {
                    // The article is fetched first. The cast to Fragment makes the tuple match
                    // IObservable<(Fragment, string)>.
                    return ArticlesApi.getArticlesModelDetailObservable(startDataValue)
                        .Select(article => ((Fragment)NewArticlesDetailFragment.newInstance(article), "article_detail_fragment"));
                }
                case "coupon_fragment":
                {
                    startingFragment = GarvanexCouponListFragment.NewInstance(null, null, startDataValue);
                    return Observable.Return((startingFragment, "coupon_fragment"));
                }
                case "notification_history_fragment":
                {
                    startingFragment = NotificationHistoryFragment.newInstance();
                    return Observable.Return((startingFragment, "notification_history_fragment"));
                }
                case "Giving":
                {
                    // Giving takes its id from the separate appeal_id extra, not from
                    // nav_start_data, and its tag is the literal destination name "Giving".
                    string appealId = extras.GetString("appeal_id");
                    startingFragment = GiveFragment.NewInstance(appealId);
                    return Observable.Return((startingFragment, startFragment));
                }
                default:
                {
                    // Same result as the no-extras path, so an unrecognised destination name still
                    // opens a usable tab.
                    ButtonType type = navButton.type;
                    startingFragment = NavButtonManager.createTab(type);
                    string tag = NavButtonManager.GetTagForButtonType(type);
                    return Observable.Return((startingFragment, tag));
                }
            }
        }
    }
}
