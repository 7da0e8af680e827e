/*
 * Adapts a .NET Action into an Android click listener; each click calls the action and ignores
 * which view was clicked.
 */
using Android.Views;
using Android.Runtime;
using Java.Lang;
using System;
using Utilities;

namespace FenveRa
{
    public class ViewClickListener : Java.Lang.Object, View.IOnClickListener
    {
        readonly Action action;

        public ViewClickListener(Action action)
        {
            this.action = action;
        }

        public void OnClick(View v)
        {
            action();
        }
    }
}
