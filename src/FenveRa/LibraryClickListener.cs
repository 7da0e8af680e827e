/*
 * Click handler that forwards the stored library item and its entitlement type to the library
 * presenter.
 */
using System;
using Android.Views;
using Utilities;

namespace FenveRa
{
  public class LibraryClickListener: Java.Lang.Object, View.IOnClickListener
  {
    LibraryPresenter presenter;
    LibraryItem item;
    LibraryEntitlementType type;

    public LibraryClickListener(LibraryPresenter presenter, LibraryItem item, LibraryEntitlementType type)
    {
      this.presenter = presenter;
      this.item = item;
      this.type = type;
    }

    public void OnClick(View v)
    {
      presenter.clickLibraryLink(item, type);
    }
  }
}
