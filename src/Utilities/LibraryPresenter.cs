/*
 * Shows a user's library for one channel, split into movie, season and media tabs.
 * initializeLibrary first reads the channel's system functions to decide which tabs exist. It then
 * polls either the online library or the downloaded items through RxUtil.repeatImmediately on a
 * ten-second interval. Each result is stored in currentEntitlements and redrawn through
 * selectLibrary for the tab held in currentSelectedLibrary; the view also calls selectLibrary when
 * the user switches tabs. Only on the first result is the starting tab chosen and progress hidden.
 */
using System.Collections.Generic;
using System;
using System.Reactive.Linq;
namespace Utilities
{
    public class LibraryPresenter : BasePresenter
    {

        IView view;
        ContentDetailNavigator navigator;
        Channel channel;
		/// <summary>
		/// Latest library result; it is null until the first emission, and selectLibrary shows
		/// empty messages while it is null.
		/// </summary>
		LibraryItems currentEntitlements;
        /// <summary>
        /// Tab redrawn on each poll; getPickerItems, setInitialButtonInSegmentedControl and
        /// selectLibrary all set it.
        /// </summary>
        LibraryEntitlementType currentSelectedLibrary;
        List<LibraryEntitlementType> pickerItems;
		string profileId;
		string userId;

        public LibraryPresenter(
            IView view, 
            ContentDetailNavigator navigator, 
            Channel channel,
            string profileId, 
            string userId
            )
        {
            this.view = view;
            this.navigator = navigator;
            this.channel = channel;
			this.profileId = profileId;
			this.userId = userId;

        }

        public void initializeLibrary(bool isDownloadPage) {
			
            // The subscription captures these two flags so the starting-tab choice and
            // hideProgress happen only on the first emission, not on every ten-second poll.
            var initialButtonSet = false;
			var functionsObs = SubscriptionRepository.Instance.getSystemFunctions(channel.id);
			bool progressHidden = false;

			view.showProgress();
            var disp = RxUtil.applySchedulers(functionsObs)
                .SelectMany(functions =>
			    {
			        // The picker is built before any library data arrives, so the tabs appear even
			        // if the library request then fails.
			        pickerItems = getPickerItems(functions);
                    view.setupPicker(pickerItems);

					var onlineObs = LibraryRepository.Instance.getLibraryItems(userId, profileId, channel.id);
					var offlineObs = LibraryRepository.Instance.getDownloadedLibraryItems(channel.id);

			        // The download page reads only locally downloaded items; other pages query the
			        // online library for this user and profile.
			        if (!isDownloadPage)
			        {
						return RxUtil.repeatImmediately(onlineObs, TimeSpan.FromSeconds(10));
					} else {
						return RxUtil.repeatImmediately(offlineObs, TimeSpan.FromSeconds(10));
			        }
				})
                .Subscribe(entitlements =>
		   {
					this.currentEntitlements = entitlements;

                    if (!initialButtonSet)
                    {
                        setInitialButtonInSegmentedControl(pickerItems);
                        initialButtonSet = true;
                    }
						
					// Redraws the tab already selected, so after the first result a poll never
					// moves the user to another tab.
					selectLibrary(this.currentSelectedLibrary);
					
					if (!progressHidden)
					{
						this.view.hideProgress();
						progressHidden = true;
					}
					
						
				}, ex => {
                    // An error from either the functions or the library stream ends the
                    // subscription, so polling stops and only the dialog remains.
                    view.hideProgress();
					view.showDefaultErrorDialog("", "Sorry, you can’t use this feature right now. You can continue using other features of the app but if you want to use this feature please log out and back in.");
				});

            this.addSubscription(disp);
            
		}

		public void selectLibrary(LibraryEntitlementType et) {
			// The selection is stored even when the tab has nothing to show, so the next poll
			// redraws the same tab.
			currentSelectedLibrary = et;

			switch (et)
			{
				case LibraryEntitlementType.Movie:
					if (currentEntitlements != null && currentEntitlements.movies.Count > 0)
					{
                        view.showLibrary(currentEntitlements.movies, LibraryEntitlementType.Movie);
					}
					else{
                        view.showEmptyMessage("You don’t have any movies in your library yet.");
					}
					break;
				case LibraryEntitlementType.Season:
					if (currentEntitlements != null && currentEntitlements.seasons.Count > 0)
					{
                        view.showLibrary(currentEntitlements.seasons, LibraryEntitlementType.Season);
					}
					else{
                        view.showEmptyMessage("You don’t have any seasons in your library yet.");
					}
					break;
				case LibraryEntitlementType.Media:
					if (currentEntitlements != null && currentEntitlements.media.Count > 0)
					{
                        view.showLibrary(currentEntitlements.media, LibraryEntitlementType.Media);
					}
					else{
                        view.showEmptyMessage("You don’t have any media in your library yet.");
					}
					break;
			}

		}

		public void clickLibraryLink(LibraryItem item, LibraryEntitlementType type) {
			switch (type)
			{
				case LibraryEntitlementType.Movie:
					navigator.goToMovie(item.id, item.title, channel, GaConst.Category.Library);
					break;
				case LibraryEntitlementType.Season:
					navigator.goToSeason(item.id, item.title, channel, GaConst.Category.Library);
					break;
				case LibraryEntitlementType.Media:
					// Media items open as a series.
					navigator.goToSeries(item.id, item.title, channel, GaConst.Category.Library);
					break;
			}
		}

        /// <summary>
        /// Walks the tabs in picker order and picks the first one that has items, falling back to
        /// the first tab when all are empty. Example with Movie, Season, Media: no movies but two
        /// seasons gives Season, and all empty gives Movie. currentEntitlements must already be
        /// set.
        /// </summary>
        void setInitialButtonInSegmentedControl(List<LibraryEntitlementType> items)
        {
            var button = items[0];
            var dict = new Dictionary<LibraryEntitlementType, List<LibraryItem>>();

            //populate dictionary
            foreach (LibraryEntitlementType et in items)
            {
                switch (et)
                {
                    case LibraryEntitlementType.Movie:
                        dict.Add(et, currentEntitlements.movies);
                        break;
                    case LibraryEntitlementType.Season:
                        dict.Add(et, currentEntitlements.seasons);
                        break;
                    case LibraryEntitlementType.Media:
                        dict.Add(et, currentEntitlements.media);
                        break;
                }
            }

            //only show first button if it's not empty
            for (int i = 0; i < items.Count; i += 1)
            {
                var et = items[i];

                if (dict[et].Count != 0)
                {
                    break;
                }

                // On the last empty tab the choice wraps back to the first tab.
                if (i == items.Count - 1)
                {
                    button = items[0];
                }
                else {
                    button = items[i + 1];
                }
            }

            currentSelectedLibrary = button;
            view.setSegmentedControlOption(button);
        }

        List<LibraryEntitlementType> getPickerItems(SystemFunction functions)
        {
            // Tabs appear in the fixed order Movie, Season, Media, each only when its flag is on.
            var items = new List<LibraryEntitlementType>(); 

            if (functions.showLibraryMovies)
			{
                items.Add(LibraryEntitlementType.Movie);
			}
            if (functions.showLibrarySeasons)
			{
                items.Add(LibraryEntitlementType.Season);
			}
            if (functions.showAudio || functions.showVideo)
			{
                items.Add(LibraryEntitlementType.Media);
			}

            // At least one tab flag must be on, since items[0] throws on an empty list.
            this.currentSelectedLibrary = items[0];

            return items;
        }

		public interface IView : BasePresenter.IBaseView, BasePresenter.IProgressView
        {
            void setupPicker(List<LibraryEntitlementType> buttons);
            void setSegmentedControlOption(LibraryEntitlementType type);
            void showDefaultErrorDialog(string title, string message); // separate from BaseView because we wanna give different message here
			
            void showLibrary(List<LibraryItem> entitlements, LibraryEntitlementType type);
            void showEmptyMessage(string message);
        }
    }

}
