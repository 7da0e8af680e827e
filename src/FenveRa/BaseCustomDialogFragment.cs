using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace FenveRa
{
    /// <summary>
    /// A dialog with a title, a message and up to two buttons; a button closes the dialog and then
    /// runs its listener. A button without text is not shown.
    /// </summary>
    public class BaseCustomDialogFragment : DialogFragment
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string FirstBtnText { get; set; }
        public Action FirstBtnListener { get; set; }
        public string SecondBtnText { get; set; }
        public Action SecondBtnListener { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = Title });
            layout.AddView(new TextView(Context) { Text = Message });
            AddContent(layout);
            AddButton(layout, FirstBtnText, FirstBtnListener);
            AddButton(layout, SecondBtnText, SecondBtnListener);
            return layout;
        }

        protected virtual void AddContent(LinearLayout layout)
        {
        }

        void AddButton(LinearLayout layout, string text, Action listener)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var button = new Button(Context) { Text = text };
                button.Click += (sender, e) =>
                {
                    Dismiss();
                    listener?.Invoke();
                };
                layout.AddView(button);
            }
        }
    }
}
