/*
 * Handles a tile click by opening the matching main menu tab when its button type is in the main
 * button list. Otherwise it builds a navigation button for that type and runs its click logic
 * directly. A type of None is treated as More.
 */
using System;
using Android.Views;
using Utilities;

namespace FenveRa
{
    public class TileClickListener : Java.Lang.Object, View.IOnClickListener
    {
        NavigationActivity navActivity;
        ButtonType buttonType;

        public TileClickListener(NavigationActivity navActivity, ButtonType buttonType)
        {
            this.navActivity = navActivity;
            this.buttonType = buttonType;
        }

        public void OnClick(View v)
        {
            // The replacement is stored in the field, so every later click also uses More.
            if (buttonType == ButtonType.None)
            {
                buttonType = ButtonType.More;
            }

            NavDelegate navDelegate = NavDelegate.getInstance();
            int index = UtilitiesClass.getIndexOfButtonInMenu(buttonType, navDelegate.getMainButtons());
            // A result of -1 is treated as the type not being among the main buttons; a button
            // with an empty title is built just to run its click logic.
            if (index == -1)
            {
                NavButton button = new NavButton("", buttonType);
                NavButtonClickLogic clickLogic = new NavButtonClickLogic(navActivity, button, navDelegate.functions, navDelegate.config);
                clickLogic.OnClick();
            }
            else
            {
                navActivity.selectTab(index);
            }
        }
    }
}
