// Stand-in for Android.App: activities and their lifecycle, services, the application context, dialogs and manifest attributes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Label { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions => actions;
    }

    public class Application : Context
    {
        public static Context Context => Device.Current.Application;
    }

    public class Activity : Context
    {
        // 0 new, 2 created (or stopped), 3 started (or paused), 4 resumed, -1 destroyed: the fragment states of the same names.
        internal int state;
        internal readonly List<Dialog> dialogs = new();
        internal View content;

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();

        public void SetContentView(View view) => content = view;
        public T FindViewById<T>(int id) where T : View => content?.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action();
            else Looper.MainLooper.Post(action);
        }

        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Device.Current.Post(() => Device.Current.Finish(this));
        }

        internal virtual void DispatchFragments(int state) { }

        internal void MoveTo(int target)
        {
            while (state < target && !(IsFinishing && state >= 2))
            {
                // Going from stopped (2) back up to started calls only OnStart, whereas Android
                // calls OnRestart before OnStart; this stub has no OnRestart.
                state = state == 0 ? 2 : state + 1;
                if (state == 2) OnCreate(null);
                else if (state == 3) OnStart();
                else OnResume();
                DispatchFragments(state);
            }
            while (state > target && state > 0)
            {
                var next = state == 2 ? -1 : state - 1;
                DispatchFragments(Math.Max(next, 0));
                if (state == 4) OnPause();
                else if (state == 3) OnStop();
                else OnDestroy();
                state = next;
            }
        }
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }
    }

    public class Dialog : Java.Lang.Object
    {
        internal readonly Activity owner;

        public Dialog(Context context)
        {
            Context = context;
            // A context that is not an activity falls back to the top activity in this stub, so
            // Show works; a real Android Dialog built on the application context throws
            // WindowManager.BadTokenException when shown.
            owner = context as Activity ?? Device.Current.Top;
        }

        public Context Context { get; }
        public string Title { get; private set; }
        public View ContentView { get; private set; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public void SetTitle(string title) => Title = title;
        public void SetContentView(View view) => ContentView = view;
        public void SetCancelable(bool cancelable) => Cancelable = cancelable;
        public void Hide() => IsShowing = false;

        public virtual void Show()
        {
            if (!owner.dialogs.Contains(this)) owner.dialogs.Add(this);
            IsShowing = true;
        }

        public virtual void Dismiss()
        {
            if (!owner.dialogs.Remove(this)) return;
            IsShowing = false;
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        AlertDialog(Context context) : base(context) { }

        public class Builder(Context context) : Java.Lang.Object
        {
            string title, message;
            bool cancelable = true;
            readonly List<(string text, EventHandler<DialogClickEventArgs> handler, int which)> buttons = new();

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((text, handler, -1)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((text, handler, -2)); return this; }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(context);
                dialog.SetTitle(title);
                dialog.SetCancelable(cancelable);
                var layout = new LinearLayout(context);
                if (message != null) layout.AddView(new TextView(context) { Text = message });
                foreach (var (text, handler, which) in buttons)
                {
                    var button = new Button(context) { Text = text };
                    button.Click += (s, e) =>
                    {
                        handler?.Invoke(dialog, new DialogClickEventArgs(which));
                        dialog.Dismiss();
                    };
                    layout.AddView(button);
                }
                dialog.SetContentView(layout);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog(Context context) : Dialog(context)
    {
        string message;
        public void SetMessage(string message) => this.message = message;

        public override void Show()
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new ProgressBar(Context));
            if (message != null) layout.AddView(new TextView(Context) { Text = message });
            SetContentView(layout);
            base.Show();
        }
    }
}
