/*
 * Saves a note through NoteApi, either creating a new one or updating an existing one, and reports
 * the outcome to the view. Both paths show progress and hide it in either callback. Every failure
 * gives the view the same title and message, whatever the error.
 */
using System;
using System.Reactive;
using DecoupledUtilities;

namespace Utilities
{
	public class NoteEditPresenter : BasePresenter
    {
        private const string SAVE_FAIL_TITLE = "Save failed"; 
		private const string SAVE_FAIL_MESSAGE = "Sorry, something went wrong with saving the note";

        public interface IView : IBaseView, IProgressView
		{
			void OnSaveSuccess();
			void OnSaveFail(string title, string message);
		}

		private IView view;
		private IAnalytics analytics;

		public NoteEditPresenter(IView view, IAnalytics analytics)
		{
			this.view = view;
			this.analytics = analytics;
		}

		public void CreateMyNote(NoteModelRoot updatedNote)
		{
			// Work around different NoteModelRoot between models and response
			CreateNoteModel createNoteModel = new CreateNoteModel(updatedNote);

			createNoteModel.statusId = "100730";

			// The publish date is today's date in yyyy-MM-dd form. The user and channel come from
			// the current User, not from the note that was passed in.
			createNoteModel.publishDate = DateTimeUtil.FormatNow("yyyy-MM-dd");
			createNoteModel.userId = User.getUserId();
			createNoteModel.channelPartnerId = User.GetCurrentChannelId();

			view.showProgress();
			NoteApi
				.CreateMyNote(createNoteModel)
				.applySchedulers()
				.Subscribe(
					unit =>
					{
						view.hideProgress();
						view.OnSaveSuccess();
					}, error =>
					{
						view.hideProgress();
						view.OnSaveFail(SAVE_FAIL_TITLE, SAVE_FAIL_MESSAGE);

					});
		}

		public void UpdateMyNote(NoteModel note)
		{
			view.showProgress();
			NoteApi
				.UpdateMyNote(NoteMapper.NoteToUpdateNoteModel(note))
				.applySchedulers()
				.Subscribe(unit =>
				{
					view.hideProgress();
					view.OnSaveSuccess();
				}, error =>
				{
					view.hideProgress();
					view.OnSaveFail(SAVE_FAIL_TITLE, SAVE_FAIL_MESSAGE);
				});
		}
    }
}
