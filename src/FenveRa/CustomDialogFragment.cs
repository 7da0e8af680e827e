/*
 * A fluent builder for a titled message dialog with up to two buttons, each given its text and the
 * action run on tap. The builder fills one dialog instance as it goes, so build returns that same
 * instance, and later builder calls would still change it.
 */
using System;

namespace FenveRa
{
    public class CustomDialogFragment : BaseCustomDialogFragment
    {
        public class Builder
        {
            readonly CustomDialogFragment dialog;

            public Builder(string title, string message)
            {
                dialog = new CustomDialogFragment { Title = title, Message = message };
            }

            public Builder firstButton(string text, Action listener)
            {
                dialog.FirstBtnText = text;
                dialog.FirstBtnListener = listener;
                return this;
            }

            public Builder secondButton(string text, Action listener)
            {
                dialog.SecondBtnText = text;
                dialog.SecondBtnListener = listener;
                return this;
            }

            public CustomDialogFragment build()
            {
                return dialog;
            }
        }
    }
}
