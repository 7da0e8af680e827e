/*
 * Every text change and every Done or Search key press pushes the field's current text into one
 * subject. A subscription made by init or initGalraRo throttles that stream, drops queries shorter
 * than the minimum and hands the rest to the search action. init listens to typing and the
 * keyboard key, initGalraRo only to the key. The subject is hot, so text pushed before a
 * subscription exists is lost.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using System;
using System.Reactive.Subjects;
using Android.Text;
using Java.Lang;
using System.Reactive.Linq;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Turns typing and the keyboard's Done/Search key into delayed search calls. Dispose the
    /// IDisposable from init or initGalraRo to stop them.
    /// </summary>
    public class SearchBuffer : Java.Lang.Object, TextView.IOnEditorActionListener, ITextWatcher, INoCopySpan
    {
        private Activity activity;
        private EditText etSearch;
        private Action<string> searchAction;

        /// <summary>
        /// Shared by both listener callbacks and both init methods; more than one subscription
        /// would run each search more than once.
        /// </summary>
        private Subject<string> searchQuerySubject = new Subject<string>();

        public SearchBuffer(Activity activity, EditText etSearch, Action<string> searchAction)
        {
            this.activity = activity;
            this.etSearch = etSearch;
            this.searchAction = searchAction;
        }

        public IDisposable init(int minQueryLength)
        {
            // Throttle waits for 500 ms of quiet and emits only the last text, so typing "a",
            // "ab", "abc" quickly gives one search for "abc"; with minQueryLength 4 even that is
            // dropped.
            var searchObservable = searchQuerySubject.Throttle(TimeSpan.FromMilliseconds(500)).Where(query => query.Length >= minQueryLength). applySchedulers();
            etSearch.SetOnEditorActionListener(this);
            etSearch.AddTextChangedListener(this);
            return searchObservable.Subscribe(query => searchAction?.Invoke(query));
        }
        
        /// <summary>
        /// Without the text watcher only the Done or Search key feeds the subject, and that text
        /// still waits the 500 ms throttle.
        /// </summary>
        public IDisposable initGalraRo(int minQueryLength)
        {
            var searchObservable = searchQuerySubject.Throttle(TimeSpan.FromMilliseconds(500)).Where(query => query.Length >= minQueryLength).applySchedulers();
            etSearch.SetOnEditorActionListener(this);
            return searchObservable.Subscribe(query => searchAction?.Invoke(query));
        }

        /// <summary>
        /// Hides the soft keyboard, pushes the text and returns true to consume the action; any
        /// other action returns false so the view handles it.
        /// </summary>
        public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
        {
            if (actionId == ImeAction.Done || actionId == ImeAction.Search)
            {
                InputMethodManager imm = (InputMethodManager)activity.GetSystemService(Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(etSearch.WindowToken, 0);
                searchQuerySubject.OnNext(etSearch.Text);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the field's text rather than the s argument, matching what OnEditorAction sends.
        /// </summary>
        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
            searchQuerySubject.OnNext(etSearch.Text);
        }

        public void AfterTextChanged(IEditable s)
        {
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
        }
    }
}
