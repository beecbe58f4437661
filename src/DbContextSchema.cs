/*
 * Immutable holder for the schema name handed to the context and the migrator.
 */
namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class DbContextSchema : IDbContextSchema
    {
        public DbContextSchema(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
