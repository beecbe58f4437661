/*
 * Reads and writes notes and attachments through one context. Every write is followed at once by
 * SaveChangesAsync. Deletes are soft: rows stay in the table with IsDeleted, DeletedUserId and a
 * UTC DeletedDate set. Reads filter by the aggregate name and id, newest first, and resolve
 * creator names through the user provider.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class NoteAndAttachmentService : INoteAndAttachmentService
    {
        private readonly NoteAndAttachmentContext _context;
        private readonly INotesAndAttachmentsUserProvider _userProvider;

        public NoteAndAttachmentService(NoteAndAttachmentContext context, INotesAndAttachmentsUserProvider userProvider)
        {
            // The context is required. The user provider is stored without a null check, yet the
            // list reads call it.
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _userProvider = userProvider;
        }
        public async Task AddNoteAsync(NoteEntry note)
        {
            await _context.Notes.AddAsync(note);
            await _context.SaveChangesAsync();
        }
        public async Task AddNoteAsync(NoteEntry[] notes)
        {
            await _context.Notes.AddRangeAsync(notes);
            await _context.SaveChangesAsync();
        }
        /// <summary>
        /// Throws ArgumentException when no note has this id, so a caller can tell a missing note
        /// apart from a successful delete.
        /// </summary>
        public async Task DeleteNoteAsync(int id, string userId)
        {
            NoteEntry note = await _context.Notes.FirstOrDefaultAsync(x => x.Id == id);
            if (note != null)
            {
                note.IsDeleted = true;
                note.DeletedUserId = userId;
                note.DeletedDate = DateTime.UtcNow;
                _context.Entry(note).State = EntityState.Modified;
                await _context.SaveChangesAsync();
            }
            else
                throw new ArgumentException("Nota não localizada");
        }
        /// <summary>
        /// Ids that match no note are skipped silently, and an empty array saves nothing. Only a
        /// null array throws.
        /// </summary>
        public async Task DeleteNoteAsync(int[] ids, string userId)
        {
            if (ids == null)
                throw new ArgumentException("Informe ao menos um id");

            var notes = await _context.Notes.Where(x => ids.Contains(x.Id)).ToListAsync();
            foreach (var note in notes)
            {
                note.IsDeleted = true;
                note.DeletedUserId = userId;
                note.DeletedDate = DateTime.UtcNow;
                _context.Entry(note).State = EntityState.Modified;
            }

            await _context.SaveChangesAsync();
        }
        public async Task AddAttachmentAsync(AttachmentEntry attach)
        {
            await _context.Attachments.AddAsync(attach);
            await _context.SaveChangesAsync();
        }
        public async Task DeleteAttachmentAsync(Guid id, string userId)
        {
            // Checks entities the context already tracks before querying, so an attachment added
            // or loaded earlier in the same context is found without a round trip.
            var attach = _context.Attachments.Local.FirstOrDefault(x => x.Id == id);
            if (attach == null)
            {
               attach = await _context.Attachments.FirstOrDefaultAsync(x => x.Id == id);
            }
            
            if(attach != null)
            {
                attach.IsDeleted = true;
                attach.DeletedUserId = userId;
                attach.DeletedDate = DateTime.UtcNow;
                _context.Attachments.Update(attach);
        
                await _context.SaveChangesAsync();
            }
            else
                throw new ArgumentException("Nota não localizada");
        }
        /// <summary>
        /// Besides marking each found attachment deleted, this batch form also blanks Path, which
        /// the single-id form leaves intact. Ids that match nothing are ignored.
        /// </summary>
        public async Task DeleteAttachmentAsync(Guid[] ids, string userId)
        {
            if (ids == null)
                throw new ArgumentException("Informe ao menos um id");

            var attachs = await _context.Attachments.Where(x => ids.Contains(x.Id)).ToListAsync();
            foreach (var attach in attachs)
            {
                attach.Path = "";
                attach.IsDeleted = true;
                attach.DeletedUserId = userId;
                attach.DeletedDate = DateTime.UtcNow;
                _context.Attachments.Update(attach);
            }
            await _context.SaveChangesAsync();
        }
        /// <summary>
        /// Deleted attachments are filtered out, so a soft-deleted id returns null.
        /// </summary>
        public async Task<AttachmentPathDto> GetAttachmentPathAsync(Guid id)
        {
            return await _context.Attachments.Where(x => !x.IsDeleted).Select(x => new AttachmentPathDto
            {
                Id = x.Id,
                Name = x.Name,
                Path = x.Path,
                MimeType = x.MimeType,
                Extension = x.Extension
            }).FirstOrDefaultAsync(x => x.Id == id);
        }
        /// <summary>
        /// Unlike the path lookup, this does not filter deleted rows, and it leaves CreatedUserName
        /// unset. It returns null when the id is unknown.
        /// </summary>
        public async Task<AttachmentInfoDto> GetAttachmentInfosAsync(Guid id)
        {
            return await _context.Attachments.Select(x => new AttachmentInfoDto
            {
                Id = x.Id,
                Name = x.Name,
                Size = x.Size,
                MimeType = x.MimeType,
                Extension = x.Extension,
                IsDeleted = x.IsDeleted,
                Description = x.Description,
                CreatedDate = x.CreatedDate,
                DeletedDate = x.DeletedDate,
                CreatedUserId = x.CreatedUserId,
                DeletedUserId = x.DeletedUserId                
            }).FirstOrDefaultAsync(x => x.Id == id);
        }
        /// <summary>
        /// onlyActives defaults to true, which hides soft-deleted notes.
        /// </summary>
        public async Task<List<NoteEntry>> GetNotesAsync(string aggregate, string aggregateId, bool onlyActives = true)
        {
            var notes = _context.Notes.Where(x => x.Aggregate == aggregate && x.AggregateId == aggregateId);
            
            if (onlyActives)
                notes = notes.Where(x => !x.IsDeleted);

            notes = notes.OrderByDescending(x => x.CreatedDate);
            var theNotes = await notes.ToListAsync();

            var displayable = new List<NoteEntry>();

            // The provider is called once per note, even when several notes share a creator. Each
            // result is wrapped as a DisplayableNoteEntry but returned in a NoteEntry list.
            foreach (var note in theNotes)
            {
                var user = await _userProvider.GetUser(note.CreatedUserId);
                displayable.Add(new DisplayableNoteEntry(note, user));
            }

            return displayable;

        }
        public async Task<List<AttachmentInfoDto>> GetAttachmentInfosAsync(string aggregate, string aggregateId, bool onlyActives = true)
        {
            var attachs = _context.Attachments.Where(x => x.Aggregate == aggregate && x.AggregateId == aggregateId);

            if (onlyActives)
                attachs = attachs.Where(x => !x.IsDeleted);


            var attachments = await attachs.OrderByDescending(x => x.CreatedDate).ToListAsync();

            // Each distinct creator id is looked up once and cached. A provider returning null
            // simply leaves that id out, which later gives a null CreatedUserName.
            var users = new Dictionary<string, INotesAndAttachmentsUser>();
            var userIds = attachments.Select(a => a.CreatedUserId).Distinct().ToList();

            foreach (var userId in userIds)
            {
                var user = await _userProvider.GetUser(userId);
                if (user != null)
                    users.Add(userId, user);
            }

            return attachments.Select(x =>
            {
                INotesAndAttachmentsUser user = null;
                // A null CreatedUserId skips the dictionary lookup, because a dictionary cannot
                // take a null key.
                if (x.CreatedUserId != null)
                {
                   users.TryGetValue(x.CreatedUserId, out user);
                }

                return new AttachmentInfoDto
                {
                    CreatedUserName = user?.Name,
                    Id = x.Id,
                    Name = x.Name,
                    Size = x.Size,
                    MimeType = x.MimeType,
                    Extension = x.Extension,
                    IsDeleted = x.IsDeleted,
                    Description = x.Description,
                    CreatedDate = x.CreatedDate,
                    DeletedDate = x.DeletedDate,
                    CreatedUserId = x.CreatedUserId,
                    DeletedUserId = x.DeletedUserId
                };

            }).ToList();
        }
    }
}
