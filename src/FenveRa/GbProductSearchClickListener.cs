/*
 * Click listener bound to one product; on tap it hands that product to the search presenter's
 * clickProductResultLink.
 */
using System;
using Android.Views;
using Utilities;

namespace FenveRa
{
	public class GbProductSearchClickListener : Java.Lang.Object, View.IOnClickListener
	{ 
        GbProductSearchPresenter presenter;
        GbProduct product;

        public GbProductSearchClickListener(GbProductSearchPresenter presenter, GbProduct product)
		{
          this.presenter = presenter;
          this.product = product;
		}

        public void OnClick(View v)
        {
          presenter.clickProductResultLink(product);
        }
	}
}
