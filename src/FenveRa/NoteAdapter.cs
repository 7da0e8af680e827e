/*
 * Binds notes to rows that TwoLinesWithChevronAdapter reuses. On every bind the click handler is
 * swapped, and for Update lists the extra button is swapped too, because a reused row still holds
 * what its last item put there.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// Note rows: the title, then the date and text; a tap opens the note as the list's edit type, and my notes
    /// have a delete button that asks first.
    /// </summary>
    public class NoteAdapter : TwoLinesWithChevronAdapter<NoteModel>
    {
        readonly NavigationActivity activity;
        readonly NoteListPresenter presenter;
        readonly CreateNoteType editType;

        public NoteAdapter(NavigationActivity activity, NoteListPresenter presenter, List<NoteModel> notes, CreateNoteType editType) : base(activity, notes)
        {
            this.activity = activity;
            this.presenter = presenter;
            this.editType = editType;
        }

        public override void BindViewHolder(TwoLinesWithChevronViewHolder holder, NoteModel item)
        {
            // A null or empty short text shows the untitled title.
            holder.line1.Text = string.IsNullOrEmpty(item.shortText) ? TextConstants.NOTE_TITLE_UNTITLED : item.shortText;
            // Second line is the publish date as day, short month name and four-digit year, then a
            // line break and the full text.
            holder.line2.Text = DateTimeUtil.FormatDate(item.publishDate, "d MMM yyyy") + "\n" + item.longText;
            holder.line2.Visibility = ViewStates.Visible;
            holder.chevron.Visibility = ViewStates.Visible;
            // The handler from the row's last use is removed before the new one is stored, so one
            // tap opens one note.
            holder.rootView.Click -= holder.rowClick;
            holder.rootView.Click += holder.rowClick = (s, e) => activity.replaceFragment(NoteEditFragment.NewInstance(editType, item), "note_edit_fragment");
            if (editType == CreateNoteType.Update)
            {
                // A child at index 2 is the delete button left from an earlier bind; removing it
                // keeps a reused row to a single button.
                if (holder.rootView.ChildCount > 2)
                    holder.rootView.RemoveView(holder.rootView.GetChildAt(2));
                var delete = new Button(activity) { Text = "Delete" };
                // The dialog is not cancelable by the false flag passed here, and only its second
                // button, Delete, calls the presenter with the note id.
                delete.Click += (s, e) => UtilAndroid.ShowSupportDialog(activity, new BaseCustomDialogFragment
                {
                    Title = holder.line1.Text,
                    Message = TextConstants.MESSAGE_CONFIRM_DELETE_NOTE,
                    FirstBtnText = "Cancel",
                    SecondBtnText = "Delete",
                    SecondBtnListener = () => presenter.DeleteNote(item.id)
                }, false);
                holder.rootView.AddView(delete);
            }
        }
    }
}
