/*
 * Asks for one line of text: AddContent puts a field and a hidden progress bar above the buttons,
 * and setClickAction makes the second button pass that field to the caller's action.
 */
using System;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// A dialog that asks for one line of text; the second button hands the field to the click
    /// action.
    /// </summary>
    public class TextInputDialog : BaseCustomDialogFragment
    {
        EditText input;
        ProgressBar progressBar;

        public TextInputDialog(string title, string message, string firstBtnText)
        {
            Title = title;
            Message = message;
            FirstBtnText = firstBtnText;
        }

        protected override void AddContent(LinearLayout layout)
        {
            layout.AddView(input = new EditText(Context));
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
        }

        public void setClickAction(Action<EditText> action)
        {
            // The field is read at click time, after OnCreateView has made it, so this may be
            // called before the view exists.
            SecondBtnListener = () => action(input);
        }

        public void SetProgressVisibility(bool visible)
        {
            // Null until the view is created, so an earlier call does nothing.
            if (progressBar != null)
            {
                progressBar.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
