/*
 * Gives every derived activity a shared lifecycle: a set of Rx subscriptions that lives from
 * OnStart to OnStop, an error-bus listener that shows a dialog on the UI thread, a screen-view
 * report on each resume, and a resumed flag. Subclasses must supply getScreenName, which OnResume
 * sends to analytics. When an error event arrives, ShowErrorDialog chooses between an offline
 * fallback dialog and the default dialog.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Utilities;
using Microsoft.Identity.Client;
using AndroidX.AppCompat.App;

namespace FenveRa
{
    public abstract class BaseActivity : AppCompatActivity
    {
        /// <summary>
        /// A new set is made in each OnStart, then disposed and set to null in OnStop.
        /// Subscriptions offered outside that window are dropped by addSubscription.
        /// </summary>
        CompositeDisposable subscriptions;
        AnalyticsAndroid analytics;
        protected bool isResumed;
        public bool IsResumed { get { return isResumed; } }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            analytics = AnalyticsAndroid.getInstance();
        }

        protected override void OnStart()
        {
            base.OnStart();
            subscriptions = new CompositeDisposable();
            // The error-bus subscription goes into the same set, so it ends when the activity
            // stops. The dialog is posted with RunOnUiThread, so it is shown on the UI thread
            // whichever thread publishes the event.
            addSubscription(ErrorBus.subscribe(Observer.Create<IEvent>(ev =>
            {
                RunOnUiThread(() =>
                {
                    ShowErrorDialog(ev.getTitle(), ev.getMessage());
                });
            })));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Every activity result is passed to MSAL's continuation helper, so an interactive
            // sign-in started from this activity can finish.
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
        }

        protected override void OnResume()
        {
            // If base.OnResume or the analytics call throws IllegalArgumentException, the message
            // is only written to the console and isResumed is not set to true.
            try
            {
                base.OnResume();
                analytics.sendScreenView(getScreenName());
                isResumed = true;
            }
            catch(Java.Lang.IllegalArgumentException ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            isResumed = false;
        }

        protected override void OnStop()
        {
            if (!subscriptions.IsDisposed)
            {
                unsubscribe();
            }
            base.OnStop();
        }

        public void addSubscription(IDisposable subscription)
        {
            // Outside the OnStart–OnStop window the subscription is neither stored nor disposed.
            if ((subscriptions != null) && !subscriptions.IsDisposed)
            {
                subscriptions.Add(subscription);
            }
        }

        void unsubscribe()
        {
            subscriptions.Dispose();
            subscriptions = null;
        }

        private void ShowErrorDialog(String title, String message)
        {
            NavDelegate navDelegate = NavDelegate.getInstance();
            bool mOfflineApp = false;
            // The offline fallback counts only when the navigation delegate exists and is
            // initialized; otherwise mOfflineApp stays false.
            if (navDelegate != null && navDelegate.initialized)
            {
                mOfflineApp = navDelegate.functions.offlineApp;
            }
            bool hasInternet = InternetCheck.hasInternet();

            // An offline-capable app with no connection gets the go-offline dialog. A connected
            // app, or one without the offline flag, gets the default dialog.
            if (mOfflineApp && !hasInternet)
            {
                //UI to for fallback offline mode when app does not have internet connection.  
                UtilAndroid.ShowGoOfflineDialog(this, title, message);
            }
            else 
            {
                //default dialog.
                UtilAndroid.showDefaultDialog(this, title, message);
            }
            
        }

        public abstract GaConst.ScreenName getScreenName();
    }
}
