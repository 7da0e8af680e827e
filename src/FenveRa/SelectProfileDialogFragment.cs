/*
 * Builds a vertical list holding a title and, once the profile request for the current user
 * completes, one button per profile. Every button shares one VodLoginHelper created with the
 * changingProfile flag, and its ProfileSelectedListener receives that helper, this dialog and the
 * chosen profile.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The account's profiles, one button each; a tap goes on to that profile's PIN.
    /// </summary>
    public class SelectProfileDialogFragment : DialogFragment
    {
        bool changingProfile;

        public static SelectProfileDialogFragment newInstance(bool changingProfile)
        {
            return new SelectProfileDialogFragment { changingProfile = changingProfile };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = "Who's watching?" });
            // One helper serves all buttons; it is built before the request so every listener
            // captures the same instance.
            var loginHelper = new VodLoginHelper((BaseActivity)Activity, changingProfile);
            // The layout is returned before the profiles arrive. Buttons are appended when the
            // subscription delivers, so the dialog first opens with only the title.
            ProfileApi.getProfilesObservable(User.getUserId()).applySchedulers().Subscribe(profiles =>
            {
                foreach (var profile in profiles)
                {
                    var button = new Button(Context) { Text = profile.firstName };
                    button.SetOnClickListener(new ProfileSelectedListener(loginHelper, this, profile));
                    layout.AddView(button);
                }
            });
            return layout;
        }
    }
}
