/*
 * Wraps the notes endpoints under Constants.api + "/notes" for listing, creating, updating and
 * deleting notes. List calls fetch the network form and map each item to NoteModel, which parses
 * publishDate into a DateTime. All calls use ErrorHandleType.ToErrorBus, so failures reach the
 * error bus instead of the subscriber.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class NoteApi
    {

        public static IObservable<List<NoteModel>> FetchPublishedNotes(string channelPartnerId)
        {
            // ConvertAll keeps order and length, so each network note yields one NoteModel.
            return FetchPublishedNetworkNotes(channelPartnerId)
                .Select(notesList => notesList.ConvertAll(NoteMapper.NetworkToNote));
        }

        public static IObservable<List<NoteModel>> FetchMyNotes(string channelPartnerId, string userId)
        {
            return FetchMyNetworkNotes(channelPartnerId, userId)
                .Select(notesList => notesList.ConvertAll(NoteMapper.NetworkToNote));
        }

        public static IObservable<Unit> CreateMyNote(CreateNoteModel noteModel)
        {
            var url = Constants.api + "/notes";
            var payload = JsonConvert.SerializeObject(noteModel);
            // Emits Unit only; the created note's id is not read back, so callers refetch to see
            // it.
            return ApiUtil.PostApiCallObservable(url, payload, ErrorHandleType.ToErrorBus);
        }

        public static IObservable<Unit> UpdateMyNote(UpdateNoteModel noteModel)
        {
            var url = Constants.api + "/notes";
            var payload = JsonConvert.SerializeObject(noteModel);
            // Goes to the same /notes URL as create; the note to update is picked by the id in the
            // body, and a 400 response reaches the subscriber as an error with the server's text.
            return ApiUtil.PutApiCallObservable(url, payload, ErrorHandleType.ToErrorBus);
        }

        public static IObservable<Unit> DeleteMyNote(string id)
        {
            var url = Constants.api + "/notes/" + id;
            // The id is appended to the path as given, without escaping.
            return ApiUtil.DeleteApiCallObservable(url, ErrorHandleType.ToErrorBus);
        }

        private static IObservable<List<NoteModelNetwork>> FetchPublishedNetworkNotes(string channelPartnerId)
        {
            var url = Constants.api + "/notes" + "?channelPartnerId=" + channelPartnerId;
            return ApiUtil.GetApiCallListObservable<NoteModelNetwork>(url, ErrorHandleType.ToErrorBus);
        }

        private static IObservable<List<NoteModelNetwork>> FetchMyNetworkNotes(string channelPartnerId, string userId)
        {
            var url = Constants.api + "/notes" + "?channelPartnerId=" + channelPartnerId + "&userId=" + userId;
            return ApiUtil.GetApiCallListObservable<NoteModelNetwork>(url, ErrorHandleType.ToErrorBus);
        }
    }
}
