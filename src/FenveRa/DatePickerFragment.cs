/*
 * A date dialog built around a text field prefilled with the starting date as yyyy/MM/dd. The
 * invariant culture is used both ways, so the separators never change with the device. OK accepts
 * only an exact match, closes the dialog and then hands the date to the callback; anything else
 * keeps the dialog open with an error on the field.
 */
using System;
using System.Globalization;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace FenveRa
{
    /// <summary>
    /// Asks for a date (yyyy/MM/dd), starting at the given one; OK hands a valid date to the
    /// callback.
    /// </summary>
    public class DatePickerFragment : DialogFragment
    {
        const string Format = "yyyy/MM/dd";
        readonly Action<DateTime> onDateSet;
        readonly DateTime date;

        public DatePickerFragment(Action<DateTime> onDateSet, DateTime date)
        {
            this.onDateSet = onDateSet;
            this.date = date;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            var field = new EditText(Context) { Hint = Format, Text = date.ToString(Format, CultureInfo.InvariantCulture) };
            var ok = new Button(Context) { Text = "OK" };
            ok.Click += (sender, e) =>
            {
                // Exact parsing rejects other layouts and impossible days, such as month 02 with
                // day 30.
                if (DateTime.TryParseExact(field.Text, Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var picked))
                {
                    Dismiss();
                    onDateSet(picked);
                }
                else
                {
                    field.Error = "Enter a date as " + Format;
                }
            };
            layout.AddView(field);
            layout.AddView(ok);
            return layout;
        }
    }
}
