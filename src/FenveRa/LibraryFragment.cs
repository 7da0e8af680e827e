/*
 * Lists a user's titles for one entitlement kind at a time, on either the Library page or the
 * Downloads page chosen at creation. The presenter is made in OnActivityCreated and sets up the
 * kind buttons through setupPicker. It then fills the list, shows an empty message or raises an
 * error dialog. A kind button disables itself and asks the presenter for that kind. Each title row
 * hands its tap to a LibraryClickListener, together with the presenter, the item and the kind.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The owned titles (Library) or the downloaded ones (Downloads), one kind at a time as picked; a tap opens the title.
    /// </summary>
    public class LibraryFragment : BaseNavFragment, LibraryPresenter.IView
    {
        bool isDownloadPage;
        LibraryPresenter presenter;
        LinearLayout picker, list;
        TextView tvEmpty;
        ProgressBar progressBar;

        public static LibraryFragment newInstance(bool isDownloadPage)
        {
            return new LibraryFragment { isDownloadPage = isDownloadPage };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var scroll = new ScrollView(Context);
            var page = new LinearLayout(Context);
            scroll.AddView(page);
            page.AddView(new TextView(Context) { Text = isDownloadPage ? "Downloads" : "Library" });
            page.AddView(picker = new LinearLayout(Context) { Orientation = Orientation.Horizontal });
            page.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            page.AddView(tvEmpty = new TextView(Context));
            page.AddView(list = new LinearLayout(Context));
            return scroll;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            presenter = new LibraryPresenter(this, new ContentDetailNavigator(this, AnalyticsAndroid.getInstance()), User.getCurrentChannel(), User.getCurrentProfileId(), User.getUserId());
            // The page kind set at creation tells the presenter whether to load owned or
            // downloaded titles.
            presenter.initializeLibrary(isDownloadPage);
        }

        public override void OnDestroyView()
        {
            // The presenter is only made in OnActivityCreated, so it can still be null here; when
            // it exists, unsubscribe is called before the views go.
            presenter?.unsubscribe();
            base.OnDestroyView();
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Library;
        }

        public void setupPicker(List<LibraryEntitlementType> buttons)
        {
            // Old buttons are cleared first, so a second call does not add a duplicate set.
            picker.RemoveAllViews();
            foreach (var type in buttons)
            {
                var button = new Button(Context) { Text = type.ToString() };
                button.Click += (s, e) =>
                {
                    // The button state changes before the presenter loads the kind.
                    setSegmentedControlOption(type);
                    presenter.selectLibrary(type);
                };
                picker.AddView(button);
            }
        }

        public void setSegmentedControlOption(LibraryEntitlementType type)
        {
            // Buttons are matched by their text against the kind's name: the matching one is
            // disabled as the current choice and all others are enabled. With two buttons,
            // choosing the second disables it and enables the first.
            for (var i = 0; i < picker.ChildCount; i++)
                picker.GetChildAt(i).Enabled = ((Button)picker.GetChildAt(i)).Text != type.ToString();
        }

        public void showDefaultErrorDialog(string title, string message) => showDefaultDialog(title, message);

        public void showLibrary(List<LibraryItem> entitlements, LibraryEntitlementType type)
        {
            // A filled list hides any earlier empty message; showEmptyMessage does the reverse and
            // clears the rows.
            tvEmpty.Visibility = ViewStates.Gone;
            list.RemoveAllViews();
            foreach (var item in entitlements)
            {
                // The downloaded marker is added only on the Library page.
                var row = new Button(Context) { Text = item.title + (item.isDownloaded && !isDownloadPage ? " (downloaded)" : "") };
                row.SetOnClickListener(new LibraryClickListener(presenter, item, type));
                list.AddView(row);
            }
        }

        public void showEmptyMessage(string message)
        {
            list.RemoveAllViews();
            tvEmpty.Visibility = ViewStates.Visible;
            tvEmpty.Text = message;
        }

        public void showProgress() => progressBar.Visibility = ViewStates.Visible;

        public void hideProgress() => progressBar.Visibility = ViewStates.Gone;
    }
}
