/*
 * Turns a duration string into localized plural text. The parsed number both selects the plural
 * form and fills the format argument.
 */
using Android.Content;

namespace FenveRa
{
    public static class UtilString
    {
        public static string FormatDurationText(Context context, string duration)
        {
            // int.Parse throws on null or non-numeric input.
            var durationValue = int.Parse(duration);
            return context.Resources.GetQuantityString(Resource.Plurals.duration_line, durationValue, durationValue);
        }
    }
}
