/*
 * Click handler tied to one profile entry: each tap passes the stored profile and dialog to the
 * login helper's profileSelected.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Content;
using Android.Provider;
using Android.Util;
using Android.App;
using Android.Webkit;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using System.Net.Http;

namespace FenveRa
{
    /// <summary>
    /// Deriving from Java.Lang.Object lets Android hold this listener as a Java object.
    /// </summary>
    public class ProfileSelectedListener : Java.Lang.Object, View.IOnClickListener
    {
        VodLoginHelper loginHelper;
        SelectProfileDialogFragment dialog;
        Utilities.ProfilesData profileItem;

        public ProfileSelectedListener(VodLoginHelper loginHelper, SelectProfileDialogFragment dialog, Utilities.ProfilesData profileItem)
        {
            this.loginHelper = loginHelper;
            this.dialog = dialog;
            this.profileItem = profileItem;
        }

        /// <summary>
        /// The clicked view is ignored; the stored profile is always reported.
        /// </summary>
        public void OnClick(View v)
        {
            loginHelper.profileSelected(profileItem, dialog);
        }
    }
}
