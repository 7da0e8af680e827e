using System.Linq;
using Uri = Android.Net.Uri;

namespace FenveRa
{
    public static class UtilUri
    {
        /// <summary>
        /// A dial URI of the number's digits and leading plus; spaces, dashes and other marks are dropped.
        /// </summary>
        public static Uri GenerateCallingUri(string number)
        {
            return Uri.Parse("tel:" + new string(number.Where(c => char.IsDigit(c) || c == '+').ToArray()));
        }
    }
}
