/*
 * Runs channel setup as an Android service. On each start command it reads the current channel,
 * subscription and theme from User. It starts event and notification prefetches only when the
 * subscription's functions enable them, then initializes the channel. Binding returns a binder
 * that hands this service instance back to the client.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using FenveRa;
using Utilities;
using Intent = Android.Content.Intent;

namespace FenveRa
{
    /// <summary>
    /// StartupService:
    ///     Se encarga de preprocesar los datos del canal mientras carga la pantalla de inicio
    /// </summary>
    [Service(Label = "StartupService", Exported = true)]
    [IntentFilter(new[] { Intent.ActionView })]
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public partial class StartupService : Service, StartupPresenter.IView
    {
        IBinder binder;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            ChannelInitializer initializer = new ChannelInitializer("20", PreferencesHelperAndroid.getInstance());
            Channel currentChannel = User.getCurrentChannel();
            ChannelSubscription subscription = User.getCurrentSubcription();
            ThemeModel currentTheme = User.getCurrentTheme();
            SystemFunction functions = subscription.functions;
            if (functions.events)
            {
                // Subscribe() with no arguments only starts the prefetch, and nothing here
                // consumes its result.
                EventsRepository.Instance.prefetchEvents(ChannelRepository.Instance, currentChannel.id).applySchedulers().Subscribe();
            }
            if (functions.notifications)
            {
                // This service is the context used to look up the Firebase registration token.
                PushNotificationRepository.Instance.prefetchRecentNotifications(FirebaseRegistrationHelper.getRegistrationToken(this), currentChannel.id).applySchedulers().Subscribe();
            }
            initializer.init(currentChannel, subscription, currentTheme);
            // With NotSticky, Android does not restart the service if the process is killed after
            // this returns.
            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            // Every bind creates a new binder and stores it in the field, replacing the previous
            // one.
            binder = new StartupServiceBinder(this);
            return binder;
        }
    }

    public class StartupServiceBinder : Binder
    {
        private readonly StartupService service;

        public StartupServiceBinder(StartupService service)
        {
            this.service = service;
        }

        public StartupService GetStartupService()
        {
            return service;
        }
    }
}
