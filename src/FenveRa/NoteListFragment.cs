/*
 * Shows a list of notes of one NoteType and acts as the view for a NoteListPresenter. NewInstance
 * stores the type, OnActivityCreated builds the presenter and asks it to load with the current
 * channel and user ids, and the result is shown through SetupTable or SetupEmptyTable. After a
 * delete succeeds, the same init call runs again to reload the list.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using Utilities;
using static Android.Views.View;

namespace FenveRa
{
    public class NoteListFragment : CustomListFragment, NoteListPresenter.IView
    {
        /// <summary>
        /// The new modifier hides the base class's TAG, so this value is used only where the
        /// fragment is referenced as NoteListFragment.
        /// </summary>
        public new const string TAG = "NoteList";
        private NoteType noteType;
        private NoteListPresenter presenter;

        public static NoteListFragment NewInstance(NoteType noteType)
        {
            // Only the type is stored here; the presenter is built later in OnActivityCreated,
            // once navigation and user data can be reached.
            return new NoteListFragment {noteType = noteType};
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The presenter reads noteType, so a fragment created without NewInstance passes the
            // enum's default value.
            presenter = new NoteListPresenter(this, AnalyticsAndroid.getInstance(), noteType);
            presenter.init(User.GetCurrentChannelId(), User.getUserId());
        }

        protected override EventHandler EmptyButtonClickHandler()
        {
            return (sender, e) =>
            {
                NoteEditFragment fragment = NoteEditFragment.NewInstance(CreateNoteType.Create, null);
                navigationActivity.replaceFragment(fragment, "note_edit_fragment");
            };
        }
        
        public void SetupTable(List<NoteModel> noteList)
        {
            // The edit mode that rows open with depends on the list type: a Published list opens
            // notes as CreateFromPublish, and every other type opens them as Update.
            CreateNoteType noteEditType = noteType == NoteType.Published ? CreateNoteType.CreateFromPublish : CreateNoteType.Update;
            LinearLayoutManager layoutManager = new LinearLayoutManager(navigationActivity);
            // The adapter gets the presenter so that row actions such as delete can report back to
            // it.
            NoteAdapter noteAdapter = new NoteAdapter(navigationActivity, presenter, noteList, noteEditType);
            recyclerView.SetAdapter(noteAdapter);
            recyclerView.SetLayoutManager(layoutManager);
        }

        public void showLoginDialog(string message)
        {
            LoginHelper.createLoginHelper(navigationActivity, BuildConfig.productType, false).showAskForLoginDialog(message, "Close", null);
        }

        public override void SetupEmptyTable(string emptyPrompt, string buttonText)
        {
            base.SetupEmptyTable(emptyPrompt, buttonText);

            // Hides the create button only for Published lists, after the base class has set it up.
            if(noteType == NoteType.Published)
            {
                btnEmptyAction.Visibility = ViewStates.Gone;
            }
            // Clearing the adapter removes rows left over from an earlier SetupTable call, so only
            // the empty prompt stays visible.
            recyclerView.SetAdapter(null);
        }

        public void OnDeleteSuccess()
        {
            // Reloads by repeating the first load with freshly read channel and user ids, so the
            // deleted note drops out of the list.
            presenter.init(User.GetCurrentChannelId(), User.getUserId());
        }
    }
}
