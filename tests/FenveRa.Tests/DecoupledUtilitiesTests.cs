/*
 * Unit tests for the DecoupledUtilities helpers: JSON parsing, HTML stripping, Rx scheduling, text
 * and date formatting, Bible reference handling, amounts and email checks. Where a helper has both
 * a static and an extension form, both are called and must agree. None of these tests needs the
 * device or the server.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DecoupledUtilities;
using Newtonsoft.Json.Linq;

namespace FenveRa.Tests
{
    public class DecoupledUtilitiesTests
    {
        [Fact]
        public void JsonParsesObjectsListsAndKeepsDateTextAsText()
        {
            // Date fields stay as their raw text in the parsed model, and the JSON keys note_id
            // and date_saved map to id and dateSaved.
            var note = JsonUtil.ParseObjectFromJson<NorsaniaNoteResult>(
                "{\"items\":[{\"note_id\":\"7\",\"date_saved\":\"2024-03-05T14:22:10Z\",\"text\":\"hi\"}]}").items[0];
            Assert.Equal(("7", "2024-03-05T14:22:10Z", "hi"), (note.id, note.dateSaved, note.text));

            var list = "[{\"type\":\"T\",\"value\":\"a\"},{\"type\":\"D\",\"value\":\"2024-03-05\"}]".ParseListFromJsonArray<NorsaniaTypeValue>();
            Assert.Equal(new[] { "a", "2024-03-05" }, list.ConvertAll(v => v.value));

            // ParseFromJObject maps an already-parsed JObject, and the timestamp survives as the
            // same string.
            var field = JsonUtil.ParseFromJObject<NorsaniaTypeValue>(JsonUtil.ParseObjectFromJson<JObject>("{\"value\":\"2024-03-05T10:00:00Z\"}"));
            Assert.Equal("2024-03-05T10:00:00Z", field.value);
        }

        [Theory]
        [InlineData("{\"error\":\"Wrong PIN\"}", true)]
        [InlineData("[1,2]", false)]
        [InlineData("Bad Request", false)]
        public void JsonObjectCheck(string text, bool valid)
        {
            // Only a JSON object counts as valid; an array or plain text gives false.
            Assert.Equal(valid, JsonUtil.IsValidJsonObject(text));
        }

        [Theory]
        [InlineData("<p>Tom &amp; Jerry</p>", "Tom & Jerry")]
        [InlineData("one<br/>two<BR>three", "one\ntwo\nthree")]
        [InlineData(null, "")]
        public void RemoveHtmlStripsTagsAndDecodes(string html, string text)
        {
            // null becomes an empty string, br tags in any case become newlines, and entities are
            // decoded once the tags are gone.
            Assert.Equal(text, StringUtil.RemoveHtml(html));
            Assert.Equal(text, html.RemoveHtml());
        }

        [Fact]
        public void SchedulersDeliverInOrderOnAThreadWithoutASynchronizationContext()
        {
            // Off runs the work on a pool thread with the synchronization context cleared, so the
            // schedulers must deliver without one. Wait blocks until all 100 values have arrived.
            T Off<T>(Func<T> run) => Task.Run(() => { SynchronizationContext.SetSynchronizationContext(null); return run(); }).Result;
            var numbers = Enumerable.Range(1, 100).ToList();
            // The one-millisecond sleep per item gives any reordering room to show. Both the
            // extension form and the Utilities form must keep 1 to 100 in order.
            Assert.Equal(numbers, Off(() => numbers.ToObservable().ApplySchedulers().Do(_ => Thread.Sleep(1)).ToList().Wait()));
            Assert.Equal(numbers, Off(() => Utilities.RxUtil.applySchedulers(numbers.ToObservable()).Do(_ => Thread.Sleep(1)).ToList().Wait()));
        }

        [Fact]
        public void TextsJoinNonEmptyParts()
        {
            // HTML is stripped from the genre, 90 gains " minutes", and each part is followed by "
            // | ", which leaves a trailing separator.
            Assert.Equal("PG | Drama | 90 minutes | ", TextUtil.BuildBriefInfo("PG", "<b>Drama</b>", "90", ""));
            var builder = new StringBuilder();
            // Each part is followed by its separator, and null adds nothing. The text grows "Mr "
            // then "Mr Smith ", and the last call adds "Line" and a newline.
            builder.AppendString(null, " ");
            builder.AppendString("Mr", " ");
            StringUtil.AppendString(builder, "Smith", " ");
            builder.AppendStringInNewLineIfNotEmpty("Line");
            Assert.Equal("Mr Smith Line\n", builder.ToString());
            // Tags are stripped from the rating before it is joined to the advice with a comma.
            Assert.Equal("Classification: PG, Mild", TextUtil.FormatClassification("<i>PG</i>", "Mild"));
        }

        [Fact]
        public void BibleReferencesSplitAndBuildUrls()
        {
            // Splitting on commas trims each part and keeps the blank middle one as an empty
            // string; the trailing comma adds no entry.
            Assert.Equal(new[] { "JHN.3.16", "", "MRK.1" }, "JHN.3.16, ,MRK.1,".SplitBibleReference());
            // Chapter and verse URLs ask for text content, and the search URL passes the whole
            // range as the query.
            Assert.Equal(BibleApiUrl.BASE_URL + "/bibles/b1/chapters/JHN.3?content-type=text", BibleApiUrl.GetChapterUrl("b1", "JHN.3"));
            Assert.Equal(BibleApiUrl.BASE_URL + "/bibles/b1/verses/JHN.3.16?content-type=text", BibleApiUrl.GetVersesUrl("b1", "JHN.3.16"));
            Assert.Equal(BibleApiUrl.BASE_URL + "/bibles/b1/search?query=JHN.3.16-JHN.3.18", BibleApiUrl.GetSearchUrl("b1", "JHN.3.16-JHN.3.18"));
        }

        [Theory]
        [InlineData("JHN.3", BibleReferenceType.Chapter)]
        [InlineData("JHN.3.16", BibleReferenceType.Verse)]
        [InlineData("JHN.3.16-JHN.3.18", BibleReferenceType.Passage)]
        [InlineData("JHN", BibleReferenceType.Invalid)]
        [InlineData("", BibleReferenceType.Invalid)]
        public void BibleReferenceTypes(string refId, BibleReferenceType type)
        {
            // The type follows the id's shape: a book alone or an empty string is invalid, two
            // parts make a chapter, three a verse, and a hyphenated pair a passage.
            Assert.Equal(type, StringUtil.ParseBibleRefType(refId));
        }

        [Fact]
        public void DatesParseAndFormat()
        {
            Assert.Equal(new DateTime(2023, 6, 5, 0, 0, 0), DateTimeUtil.ParseProduceDate("2023-06-05T00:00:00Z"));
            Assert.Equal(new DateTime(2024, 3, 5, 14, 22, 10), DateTimeUtil.ParseFullDateTime("2024-03-05 14:22:10"));
            // Text that can't be parsed gives DateTime.MinValue instead of an exception.
            Assert.Equal(DateTime.MinValue, DateTimeUtil.ParseWatchedAtTime("soon"));
            // The text is read as UTC and converted to the machine's local time, so the expected
            // value goes through ToLocalTime as well.
            Assert.Equal(new DateTime(2023, 6, 5, 10, 0, 0, DateTimeKind.Utc).ToLocalTime(), DateTimeUtil.ConvertUtcToLocalDate("2023-06-05 10:00:00"));
            var day = DateTimeUtil.ParseDate("2023-06-05", "yyyy-MM-dd");
            Assert.Equal("2023-06-05", DateTimeUtil.FormatDateForSendingTransaction(day));
            Assert.Equal("Monday 05 June 2023", DateTimeUtil.FormatDate(day, "dddd dd MMMM yyyy"));
            // ParseDateWithoutFormat accepts the current culture's default ToString output.
            Assert.Equal(day, DateTimeUtil.ParseDateWithoutFormat(day.ToString()));
            // A period within one day shows the date once. One that crosses midnight repeats the
            // full date before the end time.
            Assert.Equal("Mon, 05 Jun 2023, 19:00 - 20:30", TextUtil.ParseAndFormatPeriodOfTime("2023-06-05 19:00", "2023-06-05 20:30"));
            Assert.Equal("Mon, 05 Jun 2023, 19:00 - Tue, 06 Jun 2023, 08:00", TextUtil.ParseAndFormatPeriodOfTime("2023-06-05 19:00", "2023-06-06 08:00"));
        }

        [Theory]
        [InlineData("1,000", 1000)]
        [InlineData("abc", 0)]
        public void AmountsParse(string text, double number)
        {
            // Thousands separators are accepted, and text that can't be parsed gives 0.
            Assert.Equal(number, StringUtil.ParseDoubleNum(text));
        }

        [Fact]
        public void AmountsFormatInCurrency()
        {
            // The currency code picks the symbol. GBP gives a pound sign, with comma grouping and
            // two decimals.
            Assert.Equal("£1,234.50", StringUtil.FormatCurrencyValue(1234.5, "GBP"));
            // The amount is read as cents: 1050 becomes 10.50, shown with a dollar sign for NZD.
            Assert.Equal("$10.50", StringUtil.FormatAmountInCents("1050", "NZD"));
            Assert.Equal(3.30, CalculateUtil.CalculateTransactionFee(100, 2.9, 30));
            Assert.Equal("Month", StringUtil.CapitaliseFirstLetter("month"));
            Assert.Equal("Visa ending in 4242", StringUtil.GetPaymentAccount("Visa", "4242"));
            // The next date in short form is followed by "then every" and the period word.
            Assert.Equal("05 Jun 2023, then every month", StringUtil.NextRecurringTransactionInfo(new DateTime(2023, 6, 5), "month"));
        }

        [Theory]
        [InlineData("jo.smith@example.org", true)]
        [InlineData("jo@bücher.example", true)]
        [InlineData("jo smith@example.org", false)]
        [InlineData("", false)]
        public void EmailCheck(string email, bool valid)
        {
            // An internationalised domain passes, while a space in the local part or an empty
            // string fails.
            Assert.Equal(valid, EmailChecker.IsValidEmail(email));
        }
    }
}
