/*
 * Shows a heading, title and text fields and a Save button for one note. The presenter is made in
 * OnCreate. Save writes the fields into the note, or into a new one, and sends it to that
 * presenter. The presenter answers with progress, with success, which pops the back stack, or with
 * a failure dialog.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// A note's title and text: a new note, a published note saved as a copy under my notes, or my own note.
    /// </summary>
    public class NoteEditFragment : BaseFragment, NoteEditPresenter.IView
    {
        /// <summary>
        /// Chooses the heading, the login prompt and which presenter call Save makes.
        /// </summary>
        CreateNoteType type;
        NoteModel note;
        NoteEditPresenter presenter;
        EditText title, text;
        ProgressBar progress;

        public static NoteEditFragment NewInstance(CreateNoteType type, NoteModel note)
        {
            return new NoteEditFragment { type = type, note = note };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            presenter = new NoteEditPresenter(this, AnalyticsAndroid.getInstance());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            // Only Update gets the edit heading; every other type shows the new-note heading.
            layout.AddView(new TextView(Context) { Text = type == CreateNoteType.Update ? TextConstants.EDIT_NOTE : TextConstants.NEW_NOTE });
            layout.AddView(progress = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(title = new EditText(Context) { Hint = "Title", Text = note?.shortText });
            layout.AddView(text = new EditText(Context) { Hint = "Note", Text = note?.longText });
            var save = new Button(Context) { Text = "Save" };
            save.Click += (s, e) => Save();
            layout.AddView(save);
            return layout;
        }

        void Save()
        {
            // When the user is not logged in, the save stops here; the prompt text depends on
            // whether the type is Create.
            if (!LoginHelper.IsLoggedInOrPopDialog((BaseActivity)Activity, type == CreateNoteType.Create ? TextConstants.MESSAGE_ASK_FOR_LOGIN_CREATE_NOTE : TextConstants.MESSAGE_ASK_FOR_LOGIN_EDIT_NOTE))
            {
                return;
            }
            // A given note is changed in place, so the caller's NoteModel already holds the new
            // title and text before the presenter answers.
            var edited = note ?? new NoteModel();
            edited.shortText = title.Text;
            edited.longText = text.Text;
            // Any type other than Update goes to CreateMyNote, even when a note was given.
            if (type == CreateNoteType.Update)
            {
                presenter.UpdateMyNote(edited);
            }
            else
            {
                presenter.CreateMyNote(edited);
            }
        }

        public void OnSaveSuccess() => Activity.SupportFragmentManager.PopBackStack();
        public void OnSaveFail(string title, string message) => showDefaultDialog(title, message);
        public void showProgress() => progress.Visibility = ViewStates.Visible;
        public void hideProgress() => progress.Visibility = ViewStates.Gone;
    }
}
