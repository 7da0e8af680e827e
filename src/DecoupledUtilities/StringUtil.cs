using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace DecoupledUtilities
{
    public static class StringUtil
    {
        /// <summary>
        /// Line breaks become new lines, other tags are dropped and entities decoded. Null gives "".
        /// </summary>
        public static string RemoveHtml(string html)
        {
            var text = Regex.Replace(html ?? "", @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
        }

        /// <summary>
        /// Skips a null or empty value; a value is followed by the separator.
        /// </summary>
        public static void AppendString(this StringBuilder builder, string value, string separator)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            builder.Append(value).Append(separator);
        }

        public static void AppendStringInNewLineIfNotEmpty(this StringBuilder builder, string value)
        {
            AppendString(builder, value, "\n");
        }

        public static string NorsaniaColourUrlSuffix(string primary, string secondary, string tertiary)
        {
            return "&primary=" + primary?.TrimStart('#') + "&secondary=" + secondary?.TrimStart('#') + "&tertiary=" + tertiary?.TrimStart('#');
        }

        public static string CapitaliseFirstLetter(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// The interval is a period name, for example "month" gives "every month".
        /// </summary>
        public static string FormatFrequency(string interval)
        {
            return "every " + interval?.ToLower();
        }

        public static string GetPaymentAccount(string brand, string last4)
        {
            return brand + " ending in " + last4;
        }

        public static string NextRecurringTransactionInfo(DateTime nextDate, string interval)
        {
            return DateTimeUtil.FormatDate(nextDate, "dd MMM yyyy") + ", then " + FormatFrequency(interval);
        }

        public static string FormatAmountInCents(string amountInCents, string currencyCode)
        {
            return FormatCurrencyValue(ParseDoubleNum(amountInCents) / 100, currencyCode);
        }

        /// <summary>
        /// Text that is not a number gives 0.
        /// </summary>
        public static double ParseDoubleNum(string text)
        {
            return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var number) ? number : 0;
        }

        /// <summary>
        /// The symbol comes from a region that uses the currency, for example "NZD" gives "$1,234.50"; an
        /// unknown code is written before the amount.
        /// </summary>
        public static string FormatCurrencyValue(double value, string currencyCode)
        {
            var symbol = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(culture => new RegionInfo(culture.Name))
                .FirstOrDefault(region => region.ISOCurrencySymbol == currencyCode)?.CurrencySymbol ?? currencyCode + " ";
            return symbol + value.ToString("N2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// API.Bible ids: "JHN.3" is a chapter, "JHN.3.16" a verse, a range such as "JHN.3.16-JHN.3.18" a passage.
        /// </summary>
        public static BibleReferenceType ParseBibleRefType(string refId)
        {
            if (string.IsNullOrWhiteSpace(refId))
            {
                return BibleReferenceType.Invalid;
            }
            if (refId.Contains("-"))
            {
                return BibleReferenceType.Passage;
            }
            switch (refId.Split('.').Length)
            {
                case 2: return BibleReferenceType.Chapter;
                case 3: return BibleReferenceType.Verse;
                default: return BibleReferenceType.Invalid;
            }
        }
    }
}
