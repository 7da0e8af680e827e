/*
 * Fills a locator detail screen from one LocatorResult. Each optional field is either shown or has
 * its row hidden, and two wrapper layouts are hidden when all of their fields are empty. The page
 * type decides which parts apply: the contact message appears only on Contact pages, and the
 * pickup-store favourite button and store hours only on Region pages. The favourite state comes
 * from local preferences for guests and from the server for logged-in users. The button toggle
 * writes both places and, when a store is picked, the shared order state.
 */
using DecoupledUtilities;
using System;

namespace Utilities
{
    public class LocatorDetailPresenter
    {
        #region interactive methods
        private LocatorDetailPresenter.IView view;
        /// <summary>
        /// The result shown on this screen; its id and name are what the favourite checks compare
        /// against.
        /// </summary>
        private LocatorResult location;
        private IPreferenceHelper prefHelper;
        /// <summary>
        /// Stored alongside the location when it becomes the favourite store and when it is set on
        /// the order state.
        /// </summary>
        private LocatorRegion region;

        public LocatorDetailPresenter(LocatorDetailPresenter.IView view, LocatorResult location, LocatorRegion region, IPreferenceHelper prefHelper)
        {
            this.view = view;
            this.location = location;
            this.region = region;
            this.prefHelper = prefHelper;
        }

        public void showLocationDetails(SystemConfig config, LocatorDetailPageType pageType)
        {
            view.showName(location.name);

            if (pageType == LocatorDetailPageType.Contact)
            {
                // Only the first contactUs entry is read. A null config or a null contactUs list
                // hides the message.
                var contactPage = config?.contactUs?[0].configValue;
                if (contactPage == null)
                {
                    view.hideContactMessage();
                }
                else
                {
                    view.showContactMessage(contactPage);
                }
            }
            else
            {
                view.hideContactMessage();
            }

            if (!string.IsNullOrEmpty(location.contactPerson))
            {
                view.showContactPerson(location.contactPerson);
            }
            else
            {
                view.hideContactPerson();
            }


            // custom logic for pickup station selection
            if (pageType == LocatorDetailPageType.Region)
            {
                // For logged-in users this makes a server lookup each time the page is filled.
                if (storeFavourited())
                {
                    view.showFavouriteButton(true, "FAVOURITE PICKUP STORE");
                }
                else
                {
                    view.showFavouriteButton(false, "SET AS PICKUP STORE");
                }
            }
            else
            {
                view.hideFavouriteButton();
            }

            if (!string.IsNullOrEmpty(location.email))
            {
                view.showEmail(location.email);
            }
            else
            {
                view.hideEmail();
            }
            if (!string.IsNullOrEmpty(location.phone))
            {
                view.showPhone(location.phone);
            }
            else
            {
                view.hidePhone();
            }
            if (!string.IsNullOrEmpty(location.address))
            {
                view.showAddress(location.address);
            }
            else
            {
                view.hideAddress();
            }
            if (!string.IsNullOrEmpty(location.website))
            {
                view.showWebsite(location.website);
            }
            else
            {
                view.hideWebsite();
            }
            if (!string.IsNullOrEmpty(location.detail))
            {
                view.showDetail(location.detail);
            }
            else
            {
                view.hideDetail();
            }

            var keywords = location?.keywords;
            if (keywords != null)
            {
                if (keywords.Count > 0)
                {
                    // Joins keyword texts with ", " and no trailing separator, so keywords "a",
                    // "b", "c" give "a, b, c". The last item is found by comparing IndexOf with
                    // Count - 1.
                    string keywordString = "";
                    foreach (LocatorKeyword keyword in keywords)
                    {
                        if (keywords.IndexOf(keyword) == keywords.Count - 1)
                        {
                            keywordString = keywordString + keyword.keyword;
                        }
                        else
                        {
                            keywordString = keywordString + keyword.keyword + ", ";
                        }
                    }
                    view.showKeywords(keywordString);
                }
                else
                {
                    view.hideKeywords();
                }
            }
            else
            {
                view.hideKeywords();
            }

            if (pageType == LocatorDetailPageType.Region)
            {
                // Store hours are passed on even when empty; emptiness only matters for the
                // keyword layout check below.
                view.showStoreHours(location.storeHours);
            }
            else
            {
                view.hideStoreHours();
            }

            var noDetails = string.IsNullOrEmpty(location.detail);
            var noKeywords = keywords == null || keywords.Count == 0;
            // Outside Region pages store hours count as absent, since they were hidden above.
            var hasNoStoreHours = pageType != LocatorDetailPageType.Region || string.IsNullOrEmpty(location.storeHours);

            // The keyword layout groups details, keywords and store hours, and is hidden only when
            // all three are absent.
            if (noDetails && noKeywords && hasNoStoreHours)
            {
                view.hideKeywordLayout();
            }

            // Only email, address and phone decide this; website and contact person are not
            // checked.
            if (string.IsNullOrEmpty(location.email) && string.IsNullOrEmpty(location.address) && string.IsNullOrEmpty(location.phone))
            {
                view.hideContactLayout();
            }
        }

        public void onFavouriteButtonClicked()
        {
            // Toggle order: update the button, then local prefs, then the server call. The server
            // calls are fire-and-forget with no error handler, so a failed save leaves local and
            // remote out of sync. A guest's store is kept on the phone alone: the server refuses it
            // without a login, and that refusal is not shown.
            var errors = User.isLoggedIn ? ErrorHandleType.ToErrorBus : ErrorHandleType.Ignore;
            if (storeFavourited()) //Favourite activated -> deactivate
            {
                view.showFavouriteButton(false, "SET AS PICKUP STORE");
                // Clearing with two nulls removes the local favourite, which the guest check reads
                // as Item1 == null.
                prefHelper.setFavouriteStore(null, null);
                RxUtil.applySchedulers(TalvevoApi.DeleteFavouriteStore(location.id, User.GetCurrentChannelId(), errors)).Subscribe();

            } 
            else //Favourite deactivated -> activate
            {
                view.showFavouriteButton(true, "FAVOURITE PICKUP STORE");
                prefHelper.setFavouriteStore(location, region);
                RxUtil.applySchedulers(TalvevoApi.SaveFavouriteStore(location.id, User.GetCurrentChannelId(), errors)).Subscribe();
                // Only the activate path sets the order location; removing the favourite leaves
                // the order state as it was.
                GbOrderStateSingleton.Instance.setLocation((location, region));
            }
        }


        /// <summary>
        /// checks if the current local store is a locally/online stored favourited store.
        /// </summary>
        /// <returns></returns>
        private bool storeFavourited()
        {
            // For guests, the favourite is the locally stored store, matched to this screen by
            // name. For logged-in users, it is the first server favourite, matched by id after
            // converting locationid to a string; an empty server list means not favourited.
            var favs = prefHelper.getFavouriteStore();
            if (!User.isLoggedIn)
            {
                return favs.Item1 == null ? false : (prefHelper.getFavouriteStore().Item1.name == location.name);
            }

            // Returns a list directly, so the caller waits for it on its own thread.
            var apiFavourites = TalvevoApi.getTalvevoFavouriteStore(User.GetCurrentChannelId());

            if (apiFavourites.Count == 0) return false;

            return apiFavourites[0].locationid.ToString() == location.id;
        }

        #endregion

        public interface IView
        {
            void showName(string name);
            void showContactPerson(string contactPerson);
            void showPhone(string phone);
            void showEmail(string email);
            void showWebsite(string website);
            void showAddress(string address);
            void showKeywords(string keywordString);
            void showDetail(string detail);
            void showContactMessage(string message);
            void showStoreHours(string storeHours);
            void showFavouriteButton(bool isFavourited, string text);
            void hideContactPerson();
            void hidePhone();
            void hideEmail();
            void hideWebsite();
            void hideAddress();
            void hideKeywords();
            void hideDetail();
            void hideContactMessage();
            void hideStoreHours();
            void hideFavouriteButton();
            void hideContactLayout();
            void hideKeywordLayout();
        }
    }

}
