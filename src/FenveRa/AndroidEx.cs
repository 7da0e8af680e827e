/*
 * Extension helpers for Picasso loading, LinearLayout margins and fragment transitions. A FilePath
 * is loaded either as a URL string or as a local file, depending on its type. A four-value margin
 * list is scaled into pixel margins. A direction value is mapped to slide animation resources on a
 * fragment transaction.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Views;
using DecoupledUtilities;
using Java.IO;
using Square.Picasso;
using Uri = Android.Net.Uri;


namespace FenveRa
{
    public static class AndroidEx
    {
        public static RequestCreator Load(this Picasso p, Utilities.FilePath filePath)
        {
            // A null or empty path sends a null File to Picasso rather than an empty string.
            // Api-typed paths are passed as URL strings; every other type is wrapped in a Java
            // File.
            File file = null;
            if (String.IsNullOrEmpty(filePath?.Path))
                return p.Load(file);
            if (filePath.type == Utilities.FilePathType.Api)
            {
                return p.Load(filePath.Path);
            }
            else
            {
                file = new File(filePath.Path);
                return p.Load(file);
            }
        }



        /// <summary>
        /// The list is read in the order top, right, bottom, left, with each entry a multiple of
        /// 16dp. For example, if dpToPx(16) gives 32, then 0.5 becomes 16 px. The int cast
        /// truncates the result.
        /// </summary>
        public static void setMarginsFromArray(this Android.Widget.LinearLayout.LayoutParams param, List<float> margins)
        {
            // Any list that does not have exactly four entries leaves the params unchanged.
            if (margins == null || margins.Count != 4)
            {
                return;
            }

            int spacing = UtilAndroid.dpToPx(16);
            int top = (int) (spacing * margins[0]);
            int right = (int)(spacing * margins[1]);
            int bottom = (int)(spacing * margins[2]);
            int left = (int) (spacing * margins[3]);
            param.SetMargins(left, top, right, bottom); // left, top, right, bottom
        }

        public static void SetSwitchAnimation(this AndroidX.Fragment.App.FragmentTransaction transaction, SwitchPageAnimationType type = SwitchPageAnimationType.RightToLeft)
        {
            // The four resources are the enter, exit, pop-enter and pop-exit animations. Any
            // unlisted value falls through to RightToLeft.
            switch (type)
            {
                case SwitchPageAnimationType.LeftToRight:
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right, Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                    break;
                case SwitchPageAnimationType.RightToLeft:
                default:
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                    break;
                case SwitchPageAnimationType.FromBottom:
                    // Zero means no animation for the exit and pop-exit steps.
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_up, 0, Resource.Animation.slide_in_down, 0);
                    break;
            }
        }
    }
}
