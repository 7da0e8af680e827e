/*
 * Sets up the settings screen and saves its changes. Initialize decides which sections the view
 * shows from login state, the build and the SystemFunction flags; it loads notification topics
 * with blocking requests and the video quality preference asynchronously. savePreferences builds
 * one observable from a quality update, a topic unsubscribe, both zipped together, or a no-op,
 * depending on login and flags. It shows a success dialog when that observable emits. The same
 * video condition governs both the quality section and whether a quality update is sent.
 */
using DecoupledUtilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Utilities
{
    public class SettingsPresenter
    {
        /// <summary>
        /// Public static text for confirmation dialogs; nothing in this class reads it.
        /// </summary>
        public static string DELETE_DOWNLOAD_TITLE = "Delete downloaded content";
        public static string DELETE_DOWNLOAD_MESSAGE = "Are you sure you want to Delete all downloads?";

        public static string RESET_PREFERENCE_TITLE = "Reset Preferences";
        public static string RESET_PREFERENCE_MESSAGE = "Are you sure you want to reset your organisation preferences";
        public static string DO_NOT_DELETE_BUTTON_TEXT = "No, don't delete";
              

        public interface IView
        {
            void showUpdateSuccessDialog(string title, string message);
            void showTopics(List<Topic> topics);
            void hideTopics();
            void showTopicLoader();
            void hideTopicLoader();
            void showSaveButton();
            void hideSaveButton();
            void showNorsaniaPrefs();
            void hideNorsaniaPrefs();            
            void showDeleteUser();
            void hideDeleteUser();
            void showChurchPrefs();
            void hideChurchPrefs();
            void showDeleteDownloads();
            void hideDeleteDownloads();
            void showDeviceResetPrefs();
            void showQualityPrefs(QualityPreference currentQualityPref);
            void hideDeviceResetPrefs();
            void hideQualityPrefs();
        }


        SettingsPresenter.IView view;
        IPushNotificationRepository repository;
        /// <summary>
        /// Flags read for every decision; handleNotificationTopics also writes notifications back.
        /// </summary>
        SystemFunction functions;

        public SettingsPresenter(SettingsPresenter.IView view, IPushNotificationRepository repository, SystemFunction functions)
        {
            this.view = view;
            this.repository = repository;
            this.functions = functions;
        }

        public void Initialize(string firebaseToken)
        {
            // Each handler only toggles its own section, so the order here affects only when
            // requests start. The topic handler blocks until its two requests return.
            handleQualityAndDeviceResetPrefs(User.isLoggedIn, User.getCurrentProfileId());
            handleChurchPrefs(BuildConfigUtil.isChannelGroupApp());
            handleNorsaniaPrefs(NorsaniaUser.isLoggedIn());
            handleSaveButton(User.isLoggedIn);
            handleNotificationTopics(firebaseToken);
            handleDeleteDownload();           
            handleDeleteUser(User.isLoggedIn);
        }

        private void handleNotificationTopics(string firebaseToken)
        {
            // Topics need a token, the notifications feature and a login. Failing any one of these
            // hides the section without making a request.
            if (string.IsNullOrEmpty(firebaseToken) || !functions.notifications || !User.isLoggedIn)
            {
                //checking for empty firebase token, notifications or not logged in
                view.hideTopics();
                return;
            }

            try
            {
                view.showTopicLoader();
                List<Topic> topics;
                List<UnsubscribedTopic> unsubscribedTopics;

                string topicsUrl = Constants.api + "/notification/topics?channelPartnerId=" + User.getCurrentChannel().id + "&" + AppTypeConfig.getAppType();
                // Both GETs are called synchronously and return JSON text that is deserialized
                // here. Any failure or unreadable JSON lands in the catch, which hides the topics.
                string topicsJson = RestClient.GET(topicsUrl, 4);
                topics = JsonConvert.DeserializeObject<List<Topic>>(topicsJson);

                string unsubscribedUrl = Constants.api + "/notification/unSubscribeTopic?applicationToken=" + firebaseToken + "&" + AppTypeConfig.getAppType();
                string unsubscribedJson = RestClient.GET(unsubscribedUrl, 4);
                unsubscribedTopics = JsonConvert.DeserializeObject<List<UnsubscribedTopic>>(unsubscribedJson);


                // trying to match the unsubscribed topics with the normal topic list to show them as toggled
                foreach (Topic topic in topics)
                {
                    // Topics default to subscribed; a topic is off only if its id appears in the
                    // unsubscribed list. For example, topics 1, 2, 3 with 2 unsubscribed give on,
                    // off, on.
                    if (unsubscribedTopics.Any(unsubbedTopic => topic.id == unsubbedTopic.id))
                    {
                        topic.subscribed = false;
                    }
                    else
                    {
                        topic.subscribed = true;
                    }
                }

                functions.notifications = true;
                view.hideTopicLoader();
                if (topics.Count > 0)
                {
                    view.showTopics(topics);
                }
                else
                {
                    view.hideTopics();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                view.hideTopics();
            }
        }

        private void handleDeleteDownload()
        {
            if (functions.offlineApp)
            {
                view.showDeleteDownloads();
                return;
            }
            view.hideDeleteDownloads();

        }

        private void handleSaveButton(bool isLoggedIn)
        {
            // The save button stays visible if the user is logged in or notifications are enabled,
            // since either gives savePreferences something to send.
            if (!isLoggedIn && !functions.notifications)
            {
                view.hideSaveButton();
                return;
            }
            view.showSaveButton();
        }

        private void handleNorsaniaPrefs(bool isNorsaniaLoggedIn)
        {
            // Shown only in builds that are not Norsania, when the norsania flag is on and
            // NorsaniaUser is logged in.
            if (!BuildConfigUtil.IsNorsania() && functions.norsania  && isNorsaniaLoggedIn)
            {
                view.showNorsaniaPrefs();
                return;
            }
            view.hideNorsaniaPrefs();
        }

        private void handleDeleteUser(bool isLoggedin)
        {
            if (isLoggedin)
            {
                view.showDeleteUser();
                return;
            }
            view.hideDeleteUser();
            
        }

        private void handleChurchPrefs(bool isChannelGroup)
        {
            if(isChannelGroup)
            {
                view.showChurchPrefs();
                return;
            }
            view.hideChurchPrefs();
        }
        void handleQualityAndDeviceResetPrefs(bool isLoggedIn,string profileId)
        {
            // Same condition as hasVideo in savePreferences. The device reset row shows at once;
            // the quality row appears only once the request emits.
            if (isLoggedIn && (functions.showVideo || !functions.hideMirilix || functions.showResonate || functions.customResources || functions.showLibraryMovies || functions.showLibrarySeasons))
            {
                RxUtil.applySchedulers(SettingsApi.getCurrentQualityPrefObservable(profileId))
                    .Subscribe(qualityPref =>
                    {
                        view.showQualityPrefs(qualityPref);
                    });               
                view.showDeviceResetPrefs();
                return;
            }
            view.hideQualityPrefs();
            view.hideDeviceResetPrefs();
        }


        public void savePreferences(int quality, string firebaseToken, string[] topicIds, bool isLoggedIn)
        {
            IObservable<Unit> resultObs;
            bool hasVideo = functions.showVideo || !functions.hideMirilix || functions.showResonate || functions.customResources || functions.showLibraryMovies || functions.showLibrarySeasons;


            // A logged-in user with notifications sends topics, plus quality when hasVideo is
            // true. A logged-in user without notifications sends only quality, and a guest with
            // notifications sends only topics. Anything else sends nothing but still shows the
            // success dialog.
            if (isLoggedIn && functions.notifications && !hasVideo)
            {
                resultObs = getNotificationObs(firebaseToken, topicIds);
            }else if(isLoggedIn && functions.notifications && hasVideo)
            {
                var qualityObs = getQualityObs(quality);
                var notificationObs = getNotificationObs(firebaseToken, topicIds);

                // Zip emits once both have emitted, so the dialog waits for the quality and topic
                // updates together.
                resultObs = Observable.Zip(qualityObs, notificationObs, (unit1, unit2) => Unit.Default); 
                
            }else if(isLoggedIn && !functions.notifications)
            {                
                resultObs = getQualityObs(quality);
            }
            else if (!isLoggedIn && functions.notifications)
            {
                resultObs = getNotificationObs(firebaseToken, topicIds);
            }
            else
            {
                resultObs = Observable.Return(Unit.Default);
            }

            RxUtil.applySchedulers(resultObs)
                   .Subscribe(unit =>
                   {
                       view.showUpdateSuccessDialog("Settings updated", "Your settings preferences have been updated");
                   });
        }

        IObservable<Unit> getQualityObs(int quality)
        {
            IObservable<Unit> tempObs;
            // Only values 39001 to 39003 inclusive are sent. Any other value, such as 0, skips the
            // request and still counts as done.
            if (quality >= 39001 && quality <= 39003)
            {
                tempObs = SettingsApi.getQualityUpdateObservable(User.getUserId(), quality);
            }else
            {
                tempObs = Observable.Return(Unit.Default);
            }
            return tempObs;
        }
        IObservable<Unit> getNotificationObs(string firebaseToken,string[] topicIds)
        {
            IObservable<Unit> tempObs;
            // Without a token there is nothing to unsubscribe, so an immediately completing Unit
            // is returned and no request is made.
            if(string.IsNullOrEmpty(firebaseToken))
            {
                tempObs = Observable.Return(Unit.Default);
            }else
            {
                tempObs = repository.unsubscribeFromTopic(firebaseToken, topicIds);
            }

            return tempObs;
        }
    }
}
