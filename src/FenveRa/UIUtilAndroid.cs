using System;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    public static class UIUtilAndroid
    {
        /// <summary>
        /// Asks for the membership number and saves it to the user's account on the current channel; the dialog stays, with its progress
        /// hidden again, when the save fails; saved, it runs saved (if given); Cancel runs cancelled (if given).
        /// </summary>
        public static void ShowInputMembershipNoDialog(FragmentActivity activity, string title, string message, bool cancelable, Action saved = null, Action cancelled = null)
        {
            var dialog = new TextInputDialog(title, message, "Cancel") { SecondBtnText = "Update", FirstBtnListener = cancelled };
            dialog.setClickAction(input =>
            {
                dialog.SetProgressVisibility(true);
                MembershipApi.UpdateMembershipNumber(User.GetCurrentChannelId(), User.getUserId(), input.Text).applySchedulers()
                    .Subscribe(unit => saved?.Invoke(), ex => dialog.SetProgressVisibility(false));
            });
            UtilAndroid.ShowSupportDialog(activity, dialog, cancelable);
        }
    }
}
