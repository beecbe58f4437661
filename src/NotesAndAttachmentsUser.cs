/*
 * Plain user value with an id and an optional display name.
 */
namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class NotesAndAttachmentsUser : INotesAndAttachmentsUser
    {

        /// <summary>
        /// Leaves Name null; the two-argument overload chains here and then sets it.
        /// </summary>
        public NotesAndAttachmentsUser(string id)
        {
            Id = id;
        }
        public NotesAndAttachmentsUser(string id, string name) : this(id)
        {
            Name = name;
        }
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
