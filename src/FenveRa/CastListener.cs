/*
 * Reacts to Cast application events for a single dialog: a disconnect dismisses that dialog if it
 * is showing, and every callback writes a line to the console.
 */
using System;
using Android.Gms.Cast;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.OS;

namespace FenveRa
{
    public class CastListener : Android.Gms.Cast.CastClass.Listener
    {
        CastDialogFragment dialog;

        public CastListener(CastDialogFragment dialog)
        {
            this.dialog = dialog;
        }

        public override void OnApplicationDisconnected(int statusCode)
        {
            // The null check lets the listener work without a dialog, and dismissal happens only
            // while the dialog is visible.
            if (dialog != null && dialog.IsVisible)
            {
                dialog.Dismiss();
            }
            System.Console.WriteLine("App Disconnected: " + statusCode);
        }

        public override void OnApplicationStatusChanged()
        {
            System.Console.WriteLine("App Status Changed");
        }

        public override void OnApplicationMetadataChanged(ApplicationMetadata applicationMetadata)
        {
            System.Console.WriteLine("Metadata Changed: " + applicationMetadata);
        }

        public override void OnVolumeChanged()
        {
            System.Console.WriteLine("Volume Changed");
        }
    }
}
