// A host's part, on the SQLite stand-in for SQL Server: notes and an attachment for one order.
using System;
using System.Threading.Tasks;
using Brirelia.BuildingBlocks.NotesAndAttachments.Store;
using Brirelia.BuildingBlocks.NotesAndAttachments.Store.Stubs;

using var store = new SqliteStore();
// Each call builds a new context and service over the one open store connection. Every operation
// below therefore has its own change tracker but sees the same in-memory data, and `using var`
// keeps the store open until the program ends.
INoteAndAttachmentService Service() => new NoteAndAttachmentService(new NoteAndAttachmentContext(store.Options), new Users());

var first = new NoteEntry { Aggregate = "order", AggregateId = "42", Description = "Client called about the delivery", CreatedUserId = "ana", CreatedDate = DateTime.UtcNow };
var second = new NoteEntry { Aggregate = "order", AggregateId = "42", Description = "Delivery moved to Friday", CreatedUserId = "bruno", CreatedDate = DateTime.UtcNow.AddSeconds(1) };
await Service().AddNoteAsync(new[] { first, second });
await Service().AddAttachmentAsync(new AttachmentEntry { Aggregate = "order", AggregateId = "42", Name = "invoice", Path = "/files/invoice.pdf", Extension = ".pdf", MimeType = "application/pdf", Size = 2048, CreatedUserId = "ana", CreatedDate = DateTime.UtcNow });

await PrintNotes("Notes of order 42:");
foreach (var attachment in await Service().GetAttachmentInfosAsync("order", "42"))
    Console.WriteLine($"  attachment {attachment.Id}: {attachment.Name}{attachment.Extension}, {attachment.Size} bytes, by {attachment.CreatedUserName}");

await Service().DeleteNoteAsync(first.Id, "bruno");
await PrintNotes("After note " + first.Id + " was deleted:");

// A local function that captures Service, so each listing uses a fresh service as well.
async Task PrintNotes(string title)
{
    Console.WriteLine(title);
    // GetNotesAsync is typed as a List of NoteEntry, and the explicit DisplayableNoteEntry in
    // foreach casts each element, throwing InvalidCastException for any element of another type.
    foreach (DisplayableNoteEntry note in await Service().GetNotesAsync("order", "42"))
        Console.WriteLine($"  note {note.Id}: \"{note.Description}\" by {note.CreatedUserName}");
}

class Users : INotesAndAttachmentsUserProvider
{
    public Task<INotesAndAttachmentsUser> GetUser(string id) =>
        Task.FromResult<INotesAndAttachmentsUser>(new NotesAndAttachmentsUser(id, id == "ana" ? "Ana Souza" : "Bruno Lima"));
}
