/*
 * Loads either the published notes for a channel or the signed-in user's own notes, depending on
 * the note type fixed at construction. The constructor records a screen view, and init then picks
 * which fetch to run. Both fetches sort by publishDate newest first and end in SetupTable.
 * SetupTable hides progress, shows an empty prompt when there are no notes, and strips HTML from
 * each note's long text. Deleting a note tells the view on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using DecoupledUtilities;

namespace Utilities
{
	public class NoteListPresenter : BasePresenter
	{
		public interface IView : IBaseView, IProgressView, IAskForLoginView
		{
			void SetupTable(List<NoteModel> noteList);
			void SetupEmptyTable(string emptyPrompt, string buttonText);
			void OnDeleteSuccess();
		}

		private IView view;
		private IAnalytics analytics;
		private NoteType noteType;

		public NoteListPresenter(IView view, IAnalytics analytics, NoteType noteType)
		{
			this.view = view;
			this.analytics = analytics;
			this.noteType = noteType;
			analytics.sendScreenView(GaConst.ScreenName.NoteList);
		}

		public void init(string channelId, string userId)
		{
			// Any note type other than Published fetches the user's own notes.
			if (noteType == NoteType.Published)
			{
				FetchPublishedNotes(channelId);
			}
			else
			{
				FetchMyNotes(channelId, userId);
			}
		}

		public void FetchMyNotes(string channelId, string userId)
		{
            // Logged-out users get a login prompt, with no request and no progress indicator.
            if (User.isLoggedIn)
            {
                view.showProgress();
                NoteApi
                    .FetchMyNotes(channelId, userId)
                    .applySchedulers()
                    .Subscribe(notes =>
                        {
                            // Sort by date descending and name
                            notes = notes
                                .OrderByDescending(note => note.publishDate)
                                .ThenBy(note => note.shortText)
                                .ToList();
                            SetupTable(notes);
                        }
                );
            }
            else
            {
                view.showLoginDialog("Please login or create an account to access your notes.");
            }
		}

		public void FetchPublishedNotes(string channelId)
		{
			view.showProgress();
			NoteApi
				.FetchPublishedNotes(channelId)
				.applySchedulers()
				.Subscribe(notes =>
				{
					// Sort by date descending and name
					notes = notes
			   	  		.OrderByDescending(note => note.publishDate)
						.ThenBy(note => note.shortText)
						.ToList();
					SetupTable(notes);
				});
		}

		public void DeleteNote(string noteId)
		{
			view.showProgress();
			NoteApi
				.DeleteMyNote(noteId)
				.applySchedulers()
				.Subscribe(unit =>
				{
					view.hideProgress();
					view.OnDeleteSuccess();
				});
		}

		private void SetupTable(List<NoteModel> noteList)
		{
			view.hideProgress();
			if (noteList.IsNullOrEmpty())
			{
				view.SetupEmptyTable("You don't have any notes yet.", "Get Started");
				return;
			}
			// ConvertAll builds a new list but returns the same note objects. Their longText is
			// therefore changed in place, and the input list sees the stripped text too.
			List<NoteModel> newNoteList = noteList.ConvertAll(input => {
				input.longText = StringUtil.RemoveHtml (input.longText);
				return input;
			});
			view.SetupTable(newNoteList);
		}
	}
}
