/*
 * A Bible reader screen: a version spinner, a reference box and a Go button. The typed reference
 * is turned into a dotted id and passed, with the chosen version's id, to a presenter that shows
 * the text. Arguments can preselect the version and prefill a reference, which is then fetched at
 * once.
 */
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using DecoupledUtilities;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The Bible: a version, a typed reference ("John 3:16", "John 3", "John 3:16-18") and the passage it names.
    /// </summary>
    public class BibleContentFragment : BaseFragment, BibleContentPresenter.IView
    {
        const string REFERENCE = "reference", BIBLE_ID = "bible_id";
        BibleContentPresenter presenter;
        Spinner spVersion;
        EditText etReference;
        ProgressBar progressBar;
        TextView tvReference, tvContent;

        public static BibleContentFragment NewInstance(string reference, string bibleId)
        {
            var args = new Bundle();
            args.PutString(REFERENCE, reference);
            args.PutString(BIBLE_ID, bibleId);
            return new BibleContentFragment { Arguments = args };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            presenter = new BibleContentPresenter(this);
            var layout = new LinearLayout(Context);
            layout.AddView(spVersion = new Spinner(Context) { Adapter = new BibleVersionAdapter(Context, BibleConstants.BIBLE_VERSION_NAMES, Color.Black) });
            // Finds the spinner position of the passed version id; an unknown or missing id falls
            // back to the first version.
            var index = System.Array.FindIndex(BibleConstants.BIBLE_REFERENCES, r => r.ID == Arguments.GetString(BIBLE_ID));
            spVersion.SetSelection(index < 0 ? 0 : index);
            layout.AddView(etReference = new EditText(Context) { Hint = "Reference", Text = Arguments.GetString(REFERENCE) });
            var btnGo = new Button(Context) { Text = "Go" };
            btnGo.Click += (s, e) => fetch();
            layout.AddView(btnGo);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(tvReference = new TextView(Context));
            layout.AddView(tvContent = new TextView(Context));
            // A prefilled reference is fetched right away, so a screen opened on a passage shows
            // it without a tap.
            if (!string.IsNullOrEmpty(etReference.Text)) fetch();
            return layout;
        }

        void fetch()
        {
            // The spinner's names and BIBLE_REFERENCES are read by the same index, so the two
            // arrays must stay in the same order.
            presenter.FetchBibleContent(BibleConstants.BIBLE_REFERENCES[spVersion.SelectedItemPosition].ID, ToRefId(etReference.Text));
        }

        // "John 3:16-18" gives JHN.3.16-JHN.3.18; text that names no book and chapter is passed on as typed.
        public static string ToRefId(string reference)
        {
            // Group 1 is the book with an optional leading digit ("1 John"), group 2 the chapter,
            // group 3 the verse and group 4 the end verse; a space must separate book and chapter.
            var m = Regex.Match(reference ?? "", @"^\s*(\d?\s*[A-Za-z][A-Za-z ]*?)\s+(\d+)(?::(\d+)(?:\s*-\s*(\d+))?)?\s*$");
            // Text the pattern rejects, such as a bare book name, is only trimmed; null stays
            // null.
            if (!m.Success) return reference?.Trim();
            // Book names are upper-cased and their runs of spaces collapsed, so "1  john" becomes
            // "1 JOHN" before the lookup.
            var book = Regex.Replace(m.Groups[1].Value.ToUpperInvariant(), @"\s+", " ");
            // A book missing from the table falls back to its first three characters without
            // spaces: "1 JOHN" gives "1JO" and "GENESIS" gives "GEN".
            if (!BibleConstants.BOOK_NAME_VS_BOOK_ID.TryGetValue(book, out var id))
                id = book.Replace(" ", "").Substring(0, System.Math.Min(3, book.Replace(" ", "").Length));
            var chapter = id + "." + m.Groups[2].Value;
            if (!m.Groups[3].Success) return chapter;
            // The end verse repeats the book and chapter: if GENESIS is not in the table, "Genesis
            // 1:1-3" becomes GEN.1.1-GEN.1.3.
            return chapter + "." + m.Groups[3].Value + (m.Groups[4].Success ? "-" + chapter + "." + m.Groups[4].Value : "");
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.BibleContent;
        }

        public void ShowBibleContent(string reference, string content)
        {
            tvReference.Text = reference;
            tvContent.Text = content;
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
