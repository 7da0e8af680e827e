/*
 * Defines the note shapes sent to and received from the notes API, and maps between them.
 * NoteModelRoot holds the shared fields. The network and update forms carry publishDate as
 * "yyyy-MM-dd" text, while the app form NoteModel keeps it as a DateTime. NoteMapper converts in
 * both directions.
 */
using DecoupledUtilities;

namespace Utilities
{
    public class NoteModelRoot
    {
        public string shortText;
        public string longText;
        public string reference;
        public string userId;
        public string channelPartnerId;
        public string seasonId;
        public string episodeId;
        public string seasonTitle;
        public int? seasonTypeId;
        public string selectedStatus;
        public string parentId;
    }
    /// <summary>
    /// Wire shape for reading notes, with publishDate as text.
    /// </summary>
    public class NoteModelNetwork : NoteModelRoot
    {
        public string id;
        public string publishDate;
    }
    /// <summary>
    /// Inherits id and string publishDate from the network shape, so an update body carries both.
    /// </summary>
    public class UpdateNoteModel : NoteModelNetwork
    {
        public string statusId;
    }
    public class CreateNoteModel : NoteModelRoot
    {
        public string statusId;
        public string publishDate;

        /// <summary>
        /// Copies every root field, but statusId and publishDate stay null unless the caller sets
        /// them afterwards.
        /// </summary>
        public CreateNoteModel(NoteModelRoot noteModelRoot)
        {
            this.shortText = noteModelRoot.shortText;
            this.longText = noteModelRoot.longText;
            this.reference = noteModelRoot.reference;
            this.userId = noteModelRoot.userId;
            this.channelPartnerId = noteModelRoot.channelPartnerId;
            this.seasonId = noteModelRoot.seasonId;
            this.episodeId = noteModelRoot.episodeId;
            this.seasonTitle = noteModelRoot.seasonTitle;
            this.seasonTypeId = noteModelRoot.seasonTypeId;
            this.selectedStatus = noteModelRoot.selectedStatus;
            this.parentId = noteModelRoot.parentId;
        }
    }


    public class NoteModel : NoteModelRoot
    {
        public string id;
        public System.DateTime publishDate;
    }

    public static class NoteMapper
    {
        public static NoteModel NetworkToNote(NoteModelNetwork noteNetwork)
        {
            // Copies every shared field unchanged and parses the date with the "yyyy-MM-dd"
            // pattern.
            return new NoteModel
            {
                id = noteNetwork.id,
                shortText = noteNetwork.shortText,
                longText = noteNetwork.longText,
                reference = noteNetwork.reference,
                userId = noteNetwork.userId,
                channelPartnerId = noteNetwork.channelPartnerId,
                seasonId = noteNetwork.seasonId,
                episodeId = noteNetwork.episodeId,
                seasonTitle = noteNetwork.seasonTitle,
                seasonTypeId = noteNetwork.seasonTypeId,
                selectedStatus = noteNetwork.selectedStatus,
                parentId = noteNetwork.parentId,
                publishDate = DateTimeUtil.ParseDate(noteNetwork.publishDate, "yyyy-MM-dd")
            };
        }

        public static UpdateNoteModel NoteToUpdateNoteModel(NoteModel note)
        {
            // Formats publishDate back to "yyyy-MM-dd" and always sets the same fixed statusId,
            // whatever the note had before.
            return new UpdateNoteModel
            {
                id = note.id,
                shortText = note.shortText,
                longText = note.longText,
                reference = note.reference,
                userId = note.userId,
                channelPartnerId = note.channelPartnerId,
                seasonId = note.seasonId,
                episodeId = note.episodeId,
                seasonTitle = note.seasonTitle,
                seasonTypeId = note.seasonTypeId,
                selectedStatus = note.selectedStatus,
                statusId = "100730",
                parentId = note.parentId,
                publishDate = DateTimeUtil.FormatDate(note.publishDate, "yyyy-MM-dd")
            };
        }
    }
}
