/*
 * Builds display strings for media and form fields: labelled values, classification and season
 * lines, a start-to-end time range, a " | "-separated summary, and a required or optional suffix.
 * Input text has its HTML removed by StringUtil.RemoveHtml before or after formatting.
 */
using System;
using System.Text;

namespace DecoupledUtilities
{
    public static class TextUtil
    {
        public static string FormatAudioType(this string audioType)
        {
            // A null or empty value is returned as is, without the prompt.
            if (string.IsNullOrEmpty(audioType))
            {
                return audioType;
            }

            audioType = StringUtil.RemoveHtml(audioType);
            return AppendPrompt("Audio Format:", audioType);
        }

        public static string FormatClassification(string classificationReason)
        {
            classificationReason = StringUtil.RemoveHtml(classificationReason);
            return AppendPrompt("Classification:", classificationReason);
        }

        /// <summary>
        /// Whitespace-only text falls back to the reason-only form. Otherwise "PG" and "violence"
        /// give "Classification: PG, violence".
        /// </summary>
        public static string FormatClassification(this string classificationText, string classificationReason)
        {
            if (string.IsNullOrWhiteSpace(classificationText))
            {
                return FormatClassification(classificationReason);
            }

            classificationText = StringUtil.RemoveHtml(classificationText);
            classificationReason = StringUtil.RemoveHtml(classificationReason);
            return $"Classification: {classificationText}, {classificationReason}";
        }

        public static string FormatSeasonInfo(string seasonNumber)
        {
            seasonNumber = StringUtil.RemoveHtml(seasonNumber);
            // "2" gives "Season 2".
            return AppendPrompt("Season", seasonNumber);
        }

        public static string FormatSeasonInfo(string seasonNumber, string seasonInfo)
        {
            seasonNumber = StringUtil.RemoveHtml(seasonNumber);
            seasonInfo = StringUtil.RemoveHtml(seasonInfo);
            // "2" and "Finale" give "Season 2 | Finale".
            return $"Season {seasonNumber} | {seasonInfo}";
        }

        /// <summary>
        /// Joins the prompt and the value with a space
        /// </summary>
        public static string AppendPrompt(string prompt, string value)
        {
            return $"{prompt} {value}";
        }

        public static String ParseAndFormatPeriodOfTime(string startDateTime, string endDateTime)
        {
            DateTime startTime = DateTimeUtil.ParseFullDateTime(startDateTime);
            DateTime endTime = DateTimeUtil.ParseFullDateTime(endDateTime);

            string startTimeFormat = DateTimeUtil.FormatDate(startTime, "ddd, dd MMM yyyy, HH:mm");
            string endTimeFormat = "";
            // Year, month and day are compared on the values as parsed, with no time zone
            // conversion here.
            if( startTime.Year == endTime.Year && 
                startTime.Month == endTime.Month && 
                startTime.Day == endTime.Day)
            {
                // start and end time are the same day, no need to print the day again
                endTimeFormat = DateTimeUtil.FormatDate(endTime, "HH:mm");
            }
            else
            {
                endTimeFormat = DateTimeUtil.FormatDate(endTime, "ddd, dd MMM yyyy, HH:mm");
            }

            return startTimeFormat + " - " + endTimeFormat;
        }


        /// <summary>
        /// Pieces are added in the order classification, genre, duration, year, each through
        /// StringUtil.AppendString with " | ". Empty pieces are skipped.
        /// </summary>
        public static String BuildBriefInfo(string classificationText, string genreText, string duration, string yearOfProduction)
        {
            StringBuilder briefInfo = new StringBuilder();
            if (!string.IsNullOrEmpty(classificationText))
            {
                StringUtil.AppendString(briefInfo, classificationText, " | ");
            }
            if (!string.IsNullOrEmpty(genreText))
            {
                StringUtil.AppendString(briefInfo, genreText, " | ");
            }
            if (!string.IsNullOrEmpty(duration))
            {
                // A duration of "95" is shown as "95 minutes".
                string durationText = duration + " minutes";
                StringUtil.AppendString(briefInfo, durationText, " | ");
            }
            if (!string.IsNullOrEmpty(yearOfProduction))
            {
                StringUtil.AppendString(briefInfo, yearOfProduction, " | ");
            }

            // HTML is removed once from the joined text, not from each piece.
            return StringUtil.RemoveHtml(briefInfo.ToString());
        }


		/// <summary>
		/// optional is read through ToBool, so null, "", "0", "no" or "false" give "(Required)",
		/// while "1" or "true" give "(Optional)".
		/// </summary>
		public static string FieldSuffix(AttributeNameId nameId)
        {
            if (nameId.optional.ToBool())
            {
                return "(Optional)";
            }

            return "(Required)";
        }
    }
}
