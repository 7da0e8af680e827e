// Stands in for Android's share intent (ACTION_SEND): its action, text extra and MIME type; the device records it (with its text) as opened outside the app.
namespace Android.Content
{
    public partial class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraText = "android.intent.extra.TEXT";
        public string Type { get; private set; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }
    }
}
