/*
 * Shared base for screen presenters. It owns one CompositeDisposable that subclasses fill through
 * addSubscription and that the screen clears with unsubscribe. It also turns missing assets and
 * failed requests into dialogs on the view contracts nested here. Subclasses pass their own view
 * into HandleAssetIsNull or HandleException, so those helpers keep no view of their own.
 */
using System;
using System.Reactive.Disposables;

using DecoupledUtilities;

namespace Utilities
{
    public class BasePresenter
    {
        public interface IGoOnlineOffline
        {
            void ShowGoOnlineDialog(string title, string message);
            void ShowGoOfflineDialog(string title, string message);
        }

        public interface IAskForLoginView
        {
            void showLoginDialog(string message);
        }

        public interface IBaseView : IProgressView
        {
            bool hasInternet();
            void showDefaultDialog(string title, string message);
        }

        public interface IProgressView
        {
            void showProgress();
            void hideProgress();
        }

        /// <summary>
        /// This is null after unsubscribe. Both public methods check for that, so callers never
        /// meet a null reference from here.
        /// </summary>
        protected CompositeDisposable subscriptions;

        public BasePresenter()
        {
            subscriptions = new CompositeDisposable();
        }

        //generic for all presenters
        public void addSubscription(IDisposable subscription)
        {
            // Once unsubscribe has run, the field is null and new subscriptions are not kept, so
            // they are neither tracked nor disposed here.
            if (subscriptions != null && !subscriptions.IsDisposed)
            {
                subscriptions.Add(subscription);
            }
        }

        //generic for all presenters
        public void unsubscribe()
        {
            if (subscriptions != null && !subscriptions.IsDisposed)
            {
                subscriptions.Dispose();
                // Clearing the field makes a second unsubscribe call a no-op.
                subscriptions = null;
            }
        }

        protected void HandleAssetIsNull(IGoOnlineOffline view)
        {
            // In offline mode the user is told the media was deleted and is asked to go online.
            // Otherwise the missing asset is put down to a slow connection and offline mode is
            // offered.
            if(OfflineHelper.IsOfflineMode)
            {
                view.ShowGoOnlineDialog("Title Unavailable", 
                                "You have deleted this media. Please connect to the Internet to access it.");
                return;
            }

            view.ShowGoOfflineDialog("Sorry", "It looks like your internet connection is running slow. Please check your connection, or switch to Offline Mode.");
        }

        protected void HandleException(IBaseView view, Exception exception)
        {
            var apiException = exception as DecoupledUtilities.NonSuccessApiException;
            // Only a NonSuccessApiException with status 404 or 400 gets a fixed reference message.
            // For example, a 500 from the API, or any other exception type, falls through to the
            // generic dialog showing the exception's own message.
            if (apiException != null)
            {
                if (apiException.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    view.showDefaultDialog( "Incorrect Bible Reference", "Sorry, we can’t find this Bible reference.");
                    return;
                }
                if (apiException.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    view.showDefaultDialog("Incorrect Bible Reference", "Sorry, we can’t find this reference in your current version of the Bible. Please try another version.");
                    return;
                }
            }

            view.showDefaultDialog("Error", exception.Message);
        }
    }
}
