namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    /// <summary>
    /// The database schema that holds the store's tables and migration history.
    /// </summary>
    public interface IDbContextSchema
    {
        string Name { get; }
    }
}
