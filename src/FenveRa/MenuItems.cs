/*
 * Plain data holder for a menu entry: name, type string and icon resource id.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    public class MenuItems
    {
        public string MenuName;
        public string Type;
        public int iconResource;
    }
}
