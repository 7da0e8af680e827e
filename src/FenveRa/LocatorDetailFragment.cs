/*
 * Shows one branch from a LocatorResult. The view builds every field and button up front. The
 * presenter, given the branch, the region and the preferences, then decides in showLocationDetails
 * what to show or hide for the config and the page type. Each show method sets text and makes its
 * view visible, and each hide method makes its view gone, so the presenter controls the page field
 * by field. Taps dial the phone and open the website and the map through intents, and the
 * favourite button goes back to the presenter.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// One branch: name, contact details, hours and keywords; the phone dials, the website and the map
    /// open on the device, and on a region page the branch can be made the favourite pickup store.
    /// </summary>
    public class LocatorDetailFragment : BaseFragment, LocatorDetailPresenter.IView
    {
        LocatorResult location;
        LocatorRegion region;
        LocatorDetailPageType pageType;
        LocatorDetailPresenter presenter;
        TextView tvName, tvContactMessage, tvContactPerson, tvEmail, tvAddress, tvDetail, tvKeywords, tvStoreHours;
        Button btnPhone, btnWebsite, btnMap, btnFavourite;
        LinearLayout contactLayout, keywordLayout;

        public static LocatorDetailFragment newInstance(LocatorResult location, LocatorDetailPageType pageType, LocatorRegion region)
        {
            // The fields are set directly, and OnCreate builds the presenter from them, so they
            // must be in place before then.
            return new LocatorDetailFragment { location = location, pageType = pageType, region = region };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            presenter = new LocatorDetailPresenter(this, location, region, PreferencesHelperAndroid.getInstance());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(tvName = new TextView(Context));
            layout.AddView(tvContactMessage = new TextView(Context));
            layout.AddView(contactLayout = new LinearLayout(Context));
            contactLayout.AddView(tvContactPerson = new TextView(Context));
            contactLayout.AddView(tvAddress = new TextView(Context));
            contactLayout.AddView(tvEmail = new TextView(Context));
            contactLayout.AddView(btnPhone = new Button(Context));
            // The number goes through UtilUri to become the dial intent's data; ActionDial opens
            // the dialer with it and does not place the call.
            btnPhone.Click += (s, e) => Activity.StartActivity(new Intent(Intent.ActionDial, UtilUri.GenerateCallingUri(location.phone)));
            layout.AddView(btnWebsite = new Button(Context));
            btnWebsite.Click += (s, e) => Activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(location.website)));
            layout.AddView(keywordLayout = new LinearLayout(Context));
            keywordLayout.AddView(tvStoreHours = new TextView(Context));
            keywordLayout.AddView(tvDetail = new TextView(Context));
            keywordLayout.AddView(tvKeywords = new TextView(Context));
            // Without a geo location the map button is hidden from the start, so its click handler
            // is never reached without a lat and lng to read.
            layout.AddView(btnMap = new Button(Context) { Text = "Show on map", Visibility = location.geoLocation == null ? ViewStates.Gone : ViewStates.Visible });
            // Builds a geo URI of the form geo:lat,lng?q=name, with the name escaped for the query
            // and a null name sent as an empty query.
            btnMap.Click += (s, e) => Activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(
                "geo:" + location.geoLocation.lat + "," + location.geoLocation.lng + "?q=" + Uri.EscapeDataString(location.name ?? ""))));
            layout.AddView(btnFavourite = new Button(Context));
            btnFavourite.Click += (s, e) => presenter.onFavouriteButtonClicked();
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The config and page type go to the presenter here, once the views exist for its show
            // and hide calls.
            presenter.showLocationDetails(NavDelegate.getInstance().config, pageType);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.LocatorDetail;
        }

        /// <summary>
        /// This works for buttons too, since a Button is a TextView, and making the view visible
        /// undoes an earlier hide.
        /// </summary>
        static void show(TextView view, string text)
        {
            view.Text = text;
            view.Visibility = ViewStates.Visible;
        }

        static void hide(View view)
        {
            view.Visibility = ViewStates.Gone;
        }

        public void showName(string name) => show(tvName, name);
        public void showContactPerson(string contactPerson) => show(tvContactPerson, "Contact: " + contactPerson);
        public void showPhone(string phone) => show(btnPhone, "Call " + phone);
        public void showEmail(string email) => show(tvEmail, email);
        public void showWebsite(string website) => show(btnWebsite, website);
        public void showAddress(string address) => show(tvAddress, address);
        public void showKeywords(string keywordString) => show(tvKeywords, keywordString);
        public void showDetail(string detail) => show(tvDetail, detail);
        public void showContactMessage(string message) => show(tvContactMessage, message);
        public void showStoreHours(string storeHours) => show(tvStoreHours, storeHours);

        public void showFavouriteButton(bool isFavourited, string text)
        {
            show(btnFavourite, text);
            // The Selected state marks whether the branch is already the favourite, alongside the
            // text the presenter chose.
            btnFavourite.Selected = isFavourited;
        }

        public void hideContactPerson() => hide(tvContactPerson);
        public void hidePhone() => hide(btnPhone);
        public void hideEmail() => hide(tvEmail);
        public void hideWebsite() => hide(btnWebsite);
        public void hideAddress() => hide(tvAddress);
        public void hideKeywords() => hide(tvKeywords);
        public void hideDetail() => hide(tvDetail);
        public void hideContactMessage() => hide(tvContactMessage);
        public void hideStoreHours() => hide(tvStoreHours);
        public void hideFavouriteButton() => hide(btnFavourite);
        /// <summary>
        /// Hides the whole contact group at once, including the person, address, email and phone
        /// inside it.
        /// </summary>
        public void hideContactLayout() => hide(contactLayout);
        /// <summary>
        /// Hides the store hours, the detail and the keywords together, since all three sit in this
        /// group.
        /// </summary>
        public void hideKeywordLayout() => hide(keywordLayout);
    }
}
