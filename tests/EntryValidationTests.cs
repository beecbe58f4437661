/*
 * Checks that entries name their missing required fields by property name and turn valid once
 * those fields are set.
 */
using Xunit;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store.Tests
{
    // Entries are checked before they are stored.
    public class EntryValidationTests
    {
        [Fact]
        public void A_note_reports_each_missing_field_by_property_name()
        {
            var note = new NoteEntry { Aggregate = "order" };

            Assert.False(note.IsValid());
            // Assert.Equal compares the keys as sequences, so their order matters too. Aggregate
            // is set and CreatedUserId is not listed, so a note without a user still counts as
            // valid.
            Assert.Equal(new[] { "AggregateId", "Description" }, note.GetErrors().Keys);
            note.AggregateId = "42";
            note.Description = "Called the client";
            Assert.True(note.IsValid());
        }

        [Fact]
        public void An_attachment_reports_each_missing_field_by_property_name()
        {
            var attachment = new AttachmentEntry { Aggregate = "order", AggregateId = "42", Name = "invoice" };

            Assert.False(attachment.IsValid());
            // Aggregate, AggregateId and Name are set, so only these three remain. Size 0 and the
            // missing user are not reported.
            Assert.Equal(new[] { "Path", "Extension", "MimeType" }, attachment.GetErrors().Keys);
            attachment.Path = "/files/invoice.pdf";
            attachment.Extension = ".pdf";
            attachment.MimeType = "application/pdf";
            Assert.True(attachment.IsValid());
        }
    }
}
