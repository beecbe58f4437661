/*
 * A note with a display name for its creator, produced when the service reads notes.
 */
namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class DisplayableNoteEntry : NoteEntry
    {
        public string CreatedUserName { get; set; }
        /// <summary>
        /// Copies every field of the source note. Id can be assigned here only because its setter
        /// is protected and this class derives from NoteEntry. A null user leaves CreatedUserName
        /// null rather than failing.
        /// </summary>
        public DisplayableNoteEntry(NoteEntry noteEntry,  INotesAndAttachmentsUser user)
        {
            this.Id = noteEntry.Id;
            this.Aggregate = noteEntry.Aggregate;
            this.AggregateId = noteEntry.AggregateId;
            this.Description = noteEntry.Description;
            this.CreatedDate = noteEntry.CreatedDate;
            this.IsDeleted = noteEntry.IsDeleted;
            this.DeletedDate = noteEntry.DeletedDate;
            this.CreatedUserId = noteEntry.CreatedUserId;
            this.DeletedUserId = noteEntry.DeletedUserId;

            this.CreatedUserName = user?.Name;
        }
    }
}
