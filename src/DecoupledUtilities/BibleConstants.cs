/*
 * Holds fixed Bible API data. It has a table of translations as (ID, Name, ShortName) tuples and
 * two arrays derived from it. It also maps upper-case book names to book IDs and holds the header
 * dictionary sent with every BibleApi request.
 */
using System.Collections.Generic;
using System.Linq;

namespace DecoupledUtilities
{
	public static class BibleConstants
	{
        // Full and Short Names grabbed from: https://rest.api.bible/v1/bibles
        public const string ASV_BIBLE_ID = "06125adad2d5898a-01";
        /// <summary>
        /// Entry order matters: index i of both derived name arrays refers to entry i here.
        /// </summary>
        public static (string ID, string Name, string ShortName)[] BIBLE_REFERENCES = new[]
        {
            // Known Translations
            (ASV_BIBLE_ID, "The Holy Bible, American Standard Version", "ASV"),
            ("179568874c45066f-01", "Douay-Rheims American 1899", "Douay-Rheims"),
            ("65eec8e0b60e656b-01", "Free Bible Version New Testament with Psalms", "Free Bible"),
            ("9879dbb7cfe39e4d-04", "World English Bible", "WEB"),
            ("7142879509583d59-04", "World English Bible British Edition", "WEB British"),
            ("f72b840c855f362c-04", "World Messianic Bible", "WMB"),
            ("04da588535d2f823-04", "World Messianic Bible British Edition", "WMB British"),
            
            // Unknown Translations
            ("61fd76eafa1577c2-02", "Good News Translation", "GNT"),
            ("a6aee10bb058511c-01", "King James Version with Apocrypha, American Edition", "KJVA"),
            ("a6aee10bb058511c-02", "King James Version, American Edition", "KJVA"),
            ("555fef9a6cb31151-01", "Contemporary English Version", "CEV"),
        };
        /// <summary>
        /// Static initializers run in text order, so these arrays must stay below BIBLE_REFERENCES.
        /// Moving them above would make Select run on a null array during type initialization.
        /// </summary>
        public static string[] BIBLE_VERSION_NAMES =
            BIBLE_REFERENCES.Select(reference => reference.Name).ToArray();
        public static string[] BIBLE_VERSION_SHORT_NAMES =
            BIBLE_REFERENCES.Select(reference => reference.ShortName).ToArray();

        /// <summary>
        /// Keys are upper-case, and the default comparer is case-sensitive, so callers must
        /// upper-case the name before looking it up. "SONG" and "SONG OF SOLOMON" both resolve to
        /// "SNG". A name that is not listed throws KeyNotFoundException when read through the
        /// indexer.
        /// </summary>
        public static Dictionary<string, string> BOOK_NAME_VS_BOOK_ID = new Dictionary<string, string>()
        {
            {
                "JUDGES", "JDG"
            },{
                "1 SAMUEL", "1SA"
            },{
                "2 SAMUEL", "2SA"
            },{
                "1 KINGS", "1KI"
            },{
                "2 KINGS", "2KI"
            },{
                "1 CHRONICLES", "1CH"
            },{
                "2 CHRONICLES", "2CH"
            },{
                "SONG OF SOLOMON", "SNG"
            },{
                "EZEKIEL", "EZK"
            },{
                "JOEL", "JOL"
            },{
                "NAHUM", "NAM"
            },{
                "MARK", "MRK"
            },{
                "JOHN", "JHN"
            },{
                "1 CORINTHIANS", "1CO"
            },{
                "2 CORINTHIANS", "2CO"
            },{
                "PHILIPPIANS", "PHP"
            },{
                "1 THESSALONIANS", "1TH"
            },{
                "2 THESSALONIANS", "2TH"
            },{
                "1 TIMOTHY", "1TI"
            },{
                "2 TIMOTHY", "2TI"
            },{
                "PHILEMON", "PHM"
            },{
                "JAMES", "JAS"
            },{
                "1 PETER", "1PE"
            },{
                "2 PETER", "2PE"
            },{
                "1 JOHN", "1JN"
            },{
                "2 JOHN", "2JN"
            },{
                "3 JOHN", "3JN"
            },{
                "SONG", "SNG"
            }
        };

        // Reference: https://scripture.api.bible/livedocs#
        public static Dictionary<string, string> BIBLE_AUTH_HEADER = new Dictionary<string, string>()
        {
            {
                "api-key", "YOUR_BIBLE_API_KEY"
            }
        };
	}
}
