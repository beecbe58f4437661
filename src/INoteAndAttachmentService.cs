/*
 * Stores notes and attachments against an aggregate name and id, and reads them back. Deletes take
 * the acting user's id, and listing reads skip deleted rows unless onlyActives is false.
 * Attachments are keyed by Guid and notes by int.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public interface INoteAndAttachmentService
    {
        Task AddNoteAsync(NoteEntry note);
        Task AddNoteAsync(NoteEntry[] notes);
        Task DeleteNoteAsync(int id, string userId);
        Task DeleteNoteAsync(int[] ids, string userId);
        Task AddAttachmentAsync(AttachmentEntry attach);
        Task DeleteAttachmentAsync(Guid id, string userId);
        Task DeleteAttachmentAsync(Guid[] ids, string userId);
        Task<AttachmentPathDto> GetAttachmentPathAsync(Guid id);
        Task<AttachmentInfoDto> GetAttachmentInfosAsync(Guid id);
        Task<List<NoteEntry>> GetNotesAsync(string aggregate, string aggregateId, bool onlyActives = true);
        Task<List<AttachmentInfoDto>> GetAttachmentInfosAsync(string aggregate, string aggregateId, bool onlyActives = true);
    }
}
