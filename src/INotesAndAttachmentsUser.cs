namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    /// <summary>
    /// A user as the host knows it: the id stored on rows and the name shown in listings.
    /// </summary>
    public interface INotesAndAttachmentsUser
    {
        string Id { get; }
        string Name { get; }
    }
}
