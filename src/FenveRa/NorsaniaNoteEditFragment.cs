/*
 * Builds a form for one Norsania note in code and hands the work to a presenter that fills the
 * selectors and saves or deletes. OnCreateView makes the views. OnActivityCreated then makes the
 * presenter and starts loading with the group list. The Setup methods put a hint row above the
 * items of every spinner but the colour one and keep the visibility strings. SaveNoteHandler reads
 * the chosen positions, takes one off for the hint row, lets the presenter check them and builds
 * the create request; success of either save or delete pops the back stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using DecoupledUtilities;
using Utilities;

namespace FenveRa
{
    public class NorsaniaNoteEditFragment : BaseFragment, NorsaniaNoteEditPresenter.IView
    {
        /// <summary>
        /// Sent as unique_id in the create request.
        /// </summary>
        string personId;
        /// <summary>
        /// The note being edited, or null for a new one; its id goes with save and delete.
        /// </summary>
        NorsaniaNoteItem note;
        NorsaniaNoteEditPresenter presenter;
        Spinner noteType, colour, forType, visibility, group;
        EditText text;
        Button delete;
        ProgressBar progress;
        /// <summary>
        /// Kept from SetupVisibilitySelector; the save handler indexes it, so that call must have
        /// come before a save.
        /// </summary>
        List<string> visibilityItems;

        public static NorsaniaNoteEditFragment NewInstance(string personId, string houseId, NorsaniaNoteItem note)
        {
            // The values go straight into fields on the new fragment, not into its arguments
            // bundle.
            return new NorsaniaNoteEditFragment { personId = personId, note = note };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(progress = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            // Each spinner is made, stored in its field and added in this order: note type,
            // colour, for, visibility, group.
            foreach (var spinner in new[] { noteType = new Spinner(Context), colour = new Spinner(Context), forType = new Spinner(Context), visibility = new Spinner(Context), group = new Spinner(Context) })
            {
                layout.AddView(spinner);
            }
            layout.AddView(text = new EditText(Context) { Hint = "Note", Text = note?.text });
            layout.AddView(delete = new Button(Context));
            // presenter is read when the button is clicked, so the button works only once
            // OnActivityCreated has made it.
            delete.Click += (s, e) => presenter.DeleteNote(note.id);
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The presenter is made here, after OnCreateView, so every spinner and button it
            // writes to already exists.
            presenter = new NorsaniaNoteEditPresenter(this, new NorsaniaAccountStoreAndroid(Activity), PreferencesHelperAndroid.getInstance(), note);
            presenter.FetchGroupList();
        }

        public EventHandler SaveNoteHandler()
        {
            return (sender, args) =>
            {
                // Every spinner but colour has its hint at position 0, so one is taken off: with
                // "Visible to" still chosen visibleIndex is -1, and the second real item gives 1.
                int forIndex = forType.SelectedItemPosition - 1, visibleIndex = visibility.SelectedItemPosition - 1, groupIndex = group.SelectedItemPosition - 1;
                // The indexes go to the check as they are, -1 included; only a true result goes on
                // to index the lists below.
                if (!presenter.ValidateNoteInput(forIndex, visibleIndex, groupIndex, text.Text))
                {
                    return;
                }
                var settings = presenter.NorsaniaNoteSettings;
                // color_code uses the colour position as it is, because that adapter has no hint
                // row. note_type_id takes one off for the hint, and ElementAtOrDefault gives null
                // when no real type is chosen. visibility_group is set only when visibleIndex is
                // 1, the second visibility item, and then takes the chosen group's id.
                presenter.SaveNote(new NorsaniaNoteCreate
                {
                    unique_id = personId,
                    forType = settings.forTypes[forIndex].code,
                    visibility = visibilityItems[visibleIndex],
                    text = text.Text,
                    color_code = settings.colorCodes.ElementAtOrDefault(colour.SelectedItemPosition)?.code,
                    note_type_id = settings.noteTypes.ElementAtOrDefault(noteType.SelectedItemPosition - 1)?.id,
                    visibility_group = visibleIndex == 1 ? presenter.NorsaniaNoteGroups[groupIndex].id : null
                }, note?.id);
            };
        }

        void Setup(Spinner spinner, string hint, IEnumerable<string> items, int selectedPos)
        {
            // The hint becomes item 0, so every real item sits one place further down than in the
            // given list.
            spinner.Adapter = new SpinnerAdapterHintAtTop(Activity, new[] { hint }.Concat(items).ToList());
            // selectedPos 0 selects the first real item, and -1 selects the hint.
            spinner.SetSelection(selectedPos + 1);
        }

        public void SetupNoteTypeSelector(List<NorsaniaNoteTypeItem> typeItems, int selectedPos) => Setup(noteType, "Note type", typeItems.Select(i => i.text), selectedPos);
        public void SetupNoteForSelector(List<NorsaniaNoteForItem> forItems, int selectedPos) => Setup(forType, "For", forItems.Select(i => i.text), selectedPos);
        public void SetupGroupSelector(List<NorsaniaNoteGroupItem> groupItems, int selectedPos) => Setup(group, "Group", groupItems.Select(i => i.name), selectedPos);

        public void SetupVisibilitySelector(List<string> visibilityItems, int selectedPos)
        {
            // Kept so the save handler can turn the chosen visibility position back into its
            // string.
            this.visibilityItems = visibilityItems;
            Setup(visibility, "Visible to", visibilityItems, selectedPos);
        }

        public void SetupNoteColorSelector(List<NorsaniaNoteColorCodeItem> colorItems, int selectedPos)
        {
            // ColorCodeAdapter adds no hint row, so selectedPos is used without the +1 that Setup
            // adds.
            colour.Adapter = new ColorCodeAdapter(Activity, colorItems);
            colour.SetSelection(selectedPos);
        }

        public void SetupDeleteButton(string buttonText) => delete.Text = buttonText;
        public void HideDeleteButton() => delete.Visibility = ViewStates.Gone;

        public void SetupSaveButton(string buttonText)
        {
        }

        public void HideSaveButton()
        {
        }

        /// <summary>
        /// Both save and delete leave the form by popping the back stack.
        /// </summary>
        public void OnSaveSuccess() => Activity.SupportFragmentManager.PopBackStack();
        public void OnDeleteSuccess() => Activity.SupportFragmentManager.PopBackStack();
        public void showProgress() => progress.Visibility = ViewStates.Visible;
        public void hideProgress() => progress.Visibility = ViewStates.Gone;
        public void showLoginMessage() => NorsaniaAuthFragment.ShowLoginMessage(Activity);
    }
}
