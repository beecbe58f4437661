/*
 * Each test adds rows through one service and reads them back through others, sometimes also
 * reading the tables directly through a bare context. xUnit makes a new instance for each test and
 * disposes it afterwards, so each test starts with its own empty in-memory store. Dates are fixed
 * minute offsets from Start, so expected orders can be worked out exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brirelia.BuildingBlocks.NotesAndAttachments.Store.Stubs;
using Xunit;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store.Tests
{
    // The service on the SQLite stand-in; each call gets a fresh context and service, as a host's scope does.
    public sealed class NoteAndAttachmentServiceTests : IDisposable
    {
        private class UserProvider : INotesAndAttachmentsUserProvider
        {
            private readonly Dictionary<string, string> _names = new() { ["u1"] = "Ana", ["u2"] = "Bruno" };

            /// <summary>
            /// Null and unknown ids yield a null user, so rows created by "ghost" still list, with
            /// a null name.
            /// </summary>
            public Task<INotesAndAttachmentsUser> GetUser(string id) =>
                Task.FromResult<INotesAndAttachmentsUser>(
                    id != null && _names.TryGetValue(id, out var name) ? new NotesAndAttachmentsUser(id, name) : null);
        }

        private readonly SqliteStore _store = new SqliteStore();
        private static readonly DateTime Start = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public void Dispose() => _store.Dispose();

        private NoteAndAttachmentContext Context() => new NoteAndAttachmentContext(_store.Options);

        private INoteAndAttachmentService Service() => new NoteAndAttachmentService(Context(), new UserProvider());

        private static NoteEntry Note(string aggregateId, string userId, int minute) => new NoteEntry
        {
            Aggregate = "order", AggregateId = aggregateId, Description = "note " + minute,
            CreatedUserId = userId, CreatedDate = Start.AddMinutes(minute)
        };

        private static AttachmentEntry Attachment(string userId, int minute) => new AttachmentEntry
        {
            Aggregate = "order", AggregateId = "42", Name = "file" + minute, Path = "/files/" + minute + ".pdf",
            Extension = ".pdf", MimeType = "application/pdf", Size = 100 + minute,
            CreatedUserId = userId, CreatedDate = Start.AddMinutes(minute)
        };

        [Fact]
        public async Task Notes_are_added_one_or_many_and_listed_newest_first_with_authors()
        {
            await Service().AddNoteAsync(Note("42", "u1", 1));
            // Insertion order is minute 1, then 3, 2 and 4. The listing for "42" comes back newest
            // first (3, 2, 1), so it is ordered by CreatedDate and not by insertion. The note on
            // "7" is excluded.
            await Service().AddNoteAsync(new[] { Note("42", "u2", 3), Note("42", "ghost", 2), Note("7", "u1", 4) });

            var notes = await Service().GetNotesAsync("order", "42");

            Assert.Equal(new[] { "note 3", "note 2", "note 1" }, notes.Select(x => x.Description));
            Assert.Equal(new[] { "Bruno", null, "Ana" }, notes.Cast<DisplayableNoteEntry>().Select(x => x.CreatedUserName));
        }

        [Fact]
        public async Task Notes_are_soft_deleted_by_id_or_ids()
        {
            NoteEntry first = Note("42", "u1", 1), second = Note("42", "u1", 2), third = Note("42", "u2", 3);
            await Service().AddNoteAsync(new[] { first, second, third });

            // A user other than the creator can delete, and the delete is recorded under that
            // user's id.
            await Service().DeleteNoteAsync(first.Id, "u9");
            Assert.Equal(2, (await Service().GetNotesAsync("order", "42")).Count);
            // Soft-deleted rows are still stored and appear only with onlyActives set to false.
            var deleted = (await Service().GetNotesAsync("order", "42", onlyActives: false)).Single(x => x.Id == first.Id);
            Assert.True(deleted.IsDeleted);
            Assert.Equal("u9", deleted.DeletedUserId);
            Assert.NotNull(deleted.DeletedDate);
            // A note id that does not exist is rejected with ArgumentException, not ignored.
            await Assert.ThrowsAsync<ArgumentException>(() => Service().DeleteNoteAsync(999, "u9"));

            await Service().DeleteNoteAsync(new[] { second.Id, third.Id }, "u9");
            Assert.Empty(await Service().GetNotesAsync("order", "42"));
            Assert.Equal(3, (await Service().GetNotesAsync("order", "42", onlyActives: false)).Count);
            // A null literal cannot convert to int, so this calls the array overload, which
            // rejects null.
            await Assert.ThrowsAsync<ArgumentException>(() => Service().DeleteNoteAsync(null, "u9"));
        }

        [Fact]
        public async Task Attachments_get_ids_from_the_store_and_are_found_by_id_and_record()
        {
            AttachmentEntry first = Attachment("u1", 1), second = Attachment("ghost", 2);
            await Service().AddAttachmentAsync(first);
            await Service().AddAttachmentAsync(second);
            // The helper leaves Id as Guid.Empty, so any other value here came from the store's
            // default.
            Assert.NotEqual(Guid.Empty, first.Id);
            Assert.NotEqual(first.Id, second.Id);

            Assert.Equal("/files/1.pdf", (await Service().GetAttachmentPathAsync(first.Id)).Path);
            var info = await Service().GetAttachmentInfosAsync(second.Id);
            Assert.Equal(("file2", 102L), (info.Name, info.Size));
            var list = await Service().GetAttachmentInfosAsync("order", "42");
            // The attachment from minute 2 lists before the one from minute 1, newest first as
            // with notes.
            Assert.Equal(new[] { second.Id, first.Id }, list.Select(x => x.Id));
            Assert.Equal(new[] { null, "Ana" }, list.Select(x => x.CreatedUserName));
        }

        [Fact]
        public async Task Attachments_are_soft_deleted_by_id_keeping_the_path_or_by_ids_clearing_it()
        {
            AttachmentEntry first = Attachment("u1", 1), second = Attachment("u1", 2), third = Attachment("u2", 3);
            foreach (var attachment in new[] { first, second, third })
                await Service().AddAttachmentAsync(attachment);

            await Service().DeleteAttachmentAsync(first.Id, "u9");
            // After a delete, the path lookup returns null while the info lookup still returns the
            // row, flagged as deleted.
            Assert.Null(await Service().GetAttachmentPathAsync(first.Id));
            Assert.True((await Service().GetAttachmentInfosAsync(first.Id)).IsDeleted);
            // Reading the table through a bare context bypasses the service and shows that a
            // single delete keeps the stored Path.
            Assert.Equal("/files/1.pdf", Context().Attachments.Single(x => x.Id == first.Id).Path);

            await Service().DeleteAttachmentAsync(new[] { second.Id, third.Id }, "u9");
            Assert.Empty(await Service().GetAttachmentInfosAsync("order", "42"));
            var cleared = Context().Attachments.Where(x => x.Id != first.Id).ToList();
            // The bulk delete blanks Path to "" and records the deleting user on every row it
            // touches.
            Assert.All(cleared, x => Assert.Equal(("", true, "u9"), (x.Path, x.IsDeleted, x.DeletedUserId)));
            // The null literal resolves to the Guid[] overload, which rejects null.
            await Assert.ThrowsAsync<ArgumentException>(() => Service().DeleteAttachmentAsync(null, "u9"));
        }
    }
}
