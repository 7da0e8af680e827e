/*
 * Presenter for the organisation selection screen; it loads the list of channels for the current
 * build type and applies a chosen channel. init sets the hint and welcome text and then either
 * loads channels through getChannelList or goes to the offline page. onChannelClick runs
 * ChannelInitializer and then routes to the main page, the login page or a membership dialog.
 * search and filterChurches build filtered, ordered lists from the loaded organisations.
 * filterChurches also adds to the static distanceOffset, so its value carries over between calls
 * and instances.
 */
using System;
using DecoupledUtilities;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Utilities
{
    public class OrgSelectPresenter : BasePresenter
    {
        /// <summary>
        /// Shared across all instances and never reset here; each church kept by filterChurches
        /// adds 0.0001 to it.
        /// </summary>
        public static double distanceOffset= 0.0;
        private readonly IView view;

        private readonly string firebaseToken;

        public OrgSelectPresenter(IView view, string firebaseToken)
        {
            this.view = view;
            this.firebaseToken = firebaseToken;
        }

        /// <summary>
        /// Progress is hidden only in the completion callback, which ChannelInitializer calls after
        /// it has saved the channel as current; User.getCurrentChannel therefore returns the
        /// clicked channel.
        /// </summary>
        public void onChannelClick(string channelId,IPreferenceHelper prefHelper)
        {
            view.showProgress();
            ChannelInitializer channelInitializer = new ChannelInitializer(channelId, prefHelper);

            channelInitializer.OnChannelSelected(firebaseToken, () =>
            {
                view.hideProgress();
                var channel = User.getCurrentChannel();
                //Check if Protected channel
                if (channel.protectedChannel.ToBool())
                {
                    // For a protected channel, a logged-in user goes to the main page only if the
                    // membership check succeeds; any error shows the update dialog.
                    if (User.isLoggedIn)
                    {
                        MembershipApi.CheckMembershipNumber(channel.id, User.getUserId())
                        .applySchedulers()
                        .Subscribe(
                            unit => { view.goToMainPage(); },
                            error => { view.ShowUpdateMembershipNoDialog("Update Membership Number", "Your membership number is not valid. Please ensure it is entered in the right format and try again, or contact your organisation."); }
                            );
                    }
                    else
                    {
                        view.goToLoginPage(User.getCurrentChannel());
                    }
                }
                else
                {
                    view.goToMainPage();
                }
            });
        }

        /// <summary>
        /// Keeps orgs whose name contains the query, ignoring case, and orders them by name. A null
        /// list leaves the view unchanged; a blank query matches every org. For example, a query of
        /// "  St " becomes "st".
        /// </summary>
        public void search(List<OrgChannelData> orgs, string query)
        {
            if (orgs == null)
            {
                return;
            }

            query = query.ToLower().Trim();

            var searchResults = orgs.FindAll(x => x.name.ToLower().Contains(query)).OrderBy(x => x.name).ToList();
            view.showOrgResults(searchResults);
        }

        /// <summary>
        /// The build-type branches only set text and the master button; in the master channel
        /// branch the button is left for getChannelList to show or hide once the partner is known.
        /// </summary>
        public void init(IPreferenceHelper helper)
        {
            view.showProgress();

            if (BuildConfigUtil.isEzyChurch())
            {
                view.setSearchHint("Church Name");
                view.setWelcomeMessage("Which church do you attend?");
                view.hideMasterChannelButton();
            }
            else if (BuildConfigUtil.isEzyConnect() || BuildConfigUtil.isEzyRewards())
            {
                view.setSearchHint("Enter organisation name here");
                view.setWelcomeMessage("Please select an organisation.");
                view.hideMasterChannelButton();
            }
            else if (BuildConfigUtil.isMasterChannelType())
            {
                if (BuildConfig.channelPartner == ChannelPartner.BusinessMarket)
                {
                    view.setSearchHint("Enter your country or region here");
                }
                else
                {
                    view.setSearchHint("Enter Organisation Name");
                }
            }

            if (InternetCheck.hasInternet())
            {
                getChannelList(helper);
            }
            else
            {
                view.goToOfflinePage();
            }

            if (!BuildConfigUtil.isEzyChurch())
            {
                view.hideNearMe();
            }


        }

        /// <summary>
        /// Every branch hides progress on both success and error. Only the master channel branch
        /// sorts the list, shows it at once and takes its welcome text, button and colour from the
        /// partner channel.
        /// </summary>
        private void getChannelList(IPreferenceHelper helper)
        {
            if (BuildConfigUtil.isEzyChurch())
            {
                var observable = ChannelRepository.Instance.getEzyChurchChannels();
                addSubscription(observable.applySchedulers().Subscribe(orgs =>
                {
                    view.SetOrgResults(orgs);
                    view.hideProgress();
                }, error => view.hideProgress()));
                view.setBackgroundColor(BuildConfigUtil.isEzyChurch() ? "#2d2632" : "#000000");
            }
            else if (BuildConfigUtil.isEzyConnect())
            {
                var observable = ChannelRepository.Instance.getEzyConnectChannels();
                addSubscription(observable.applySchedulers().Subscribe(orgs =>
                {
                    view.SetOrgResults(orgs);
                    view.hideProgress();
                }, error => view.hideProgress()));
                view.setBackgroundColor("#000000");
            }
            else if (BuildConfigUtil.isEzyRewards())
            {
                var observable = ChannelRepository.Instance.getEzyRewardsChannels();
                addSubscription(observable.applySchedulers().Subscribe(orgs =>
                {
                    view.SetOrgResults(orgs);
                    view.hideProgress();
                }, error => view.hideProgress()));
                view.setBackgroundColor("#000000");
            }
            else if (BuildConfigUtil.isMasterChannelType())
            {
                var observable = ChannelRepository.Instance.getSlaveChannels(BuildConfigUtil.getChannelPartnerId());

                addSubscription(observable.applySchedulers().Subscribe(orgs =>
                {
                    var sortedOrgs = orgs.OrderBy(x => x.name).ToList();
                    view.SetOrgResults(sortedOrgs);
                    view.showOrgResults(sortedOrgs);

                    Console.WriteLine(BuildConfigUtil.getChannelPartnerId());

                    // The partner is found by comparing each org's id, as a string, with the
                    // configured partner id; if none matches, the master button is hidden and the
                    // welcome text and background are left as they were.
                    var partner = orgs.FirstOrDefault(x => x.id.ToString() == BuildConfigUtil.getChannelPartnerId());

                    if (partner != null)
                    {
                        // The partner's welcome message has its HTML removed before it is shown.
                        var decodedWelcomeMessage = StringUtil.RemoveHtml(partner.welcomeMessage);
                        view.setWelcomeMessage(decodedWelcomeMessage);

                        if (string.IsNullOrEmpty(partner.masterButtonName))
                        {
                            view.hideMasterChannelButton();
                        }
                        else
                        {
                            view.showMasterchannelButton(partner);
                        }
                        
                        view.setBackgroundColor(partner.primaryColour);
                    }
                    else
                    {
                        view.hideMasterChannelButton();
                    }

                    view.hideProgress();
                }, error => view.hideProgress()));
            }
        }

        /// <summary>
        /// Keeps churches whose first contact entry has a geolocation within distanceSet of the
        /// phone, and returns them ordered by distance. Churches with no contact information or no
        /// geolocation are left out.
        /// </summary>
        public List<OrgChannelData> filterChurches(List<OrgChannelData> churchList, double phoneLatitude,
                                                   double phoneLongitude,
                                                   int distanceSet)
        {
            List<OrgChannelData> filteredChurchList = new List<OrgChannelData>();
            Dictionary<double, OrgChannelData> distanceCalculated = new Dictionary<double, OrgChannelData>();
          
            foreach (OrgChannelData church in churchList)
            {
                if (church.contactInformation.IsNotNullOrEmpty()
                    && church.contactInformation[0].geoLocation != null)
                {
                    var coordinates = church.contactInformation[0].geoLocation;
                   
                    // double.Parse throws on coordinates that are not numbers, which ends the
                    // whole filter. The server writes them with a decimal point, whatever the
                    // phone's language.
                    var distance = CalculateUtil.calculateDistance(
                        phoneLatitude, phoneLongitude,
                        double.Parse(coordinates.lat, CultureInfo.InvariantCulture), double.Parse(coordinates.lng, CultureInfo.InvariantCulture), 'K');

                    if (distance <= distanceSet)
                    {
                        filteredChurchList.Add(church);
                        // Dictionary.Add throws on a duplicate key, so each kept distance is
                        // raised by the ever-growing offset to keep the keys distinct. For
                        // example, two churches at 2.0 become 2.0001 and 2.0002, so ties keep
                        // their input order.
                        distanceOffset += 0.0001;
                        distance = distance + distanceOffset;

                        distanceCalculated.Add(distance, church);
                    }
                }
            }
                       
            List<OrgChannelData> sortedFilteredChurchList = new List<OrgChannelData>();

            // Entries are listed by ascending offset distance; only the churches are returned, not
            // the distances.
            foreach (KeyValuePair<double, OrgChannelData> item in distanceCalculated.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value))
            {
                sortedFilteredChurchList.Add(item.Value);
            }

            return sortedFilteredChurchList;

        }


        public interface IView : IBaseView, IProgressView
        {
            void SetOrgResults(List<OrgChannelData> orgs);
            void showOrgResults(List<OrgChannelData> orgs);

            void setWelcomeMessage(string welcomeMessage);

            void setSearchHint(string hint);

            void showMasterchannelButton(OrgChannelData channel);
            void setBackgroundColor(string primaryColor);

            void hideMasterChannelButton();
            void goToMainPage();
            void goToOfflinePage();
            void goToLoginPage(Channel channel);
            void ShowUpdateMembershipNoDialog(string title, string message);
            void hideNearMe();
        }
    }
}
