/*
 * Applies the store's migrations over a given database connection.
 */
using System.Data.Common;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public interface INoteAndAttachmentMigrator
    {
        void ApplyMigration(DbConnection dbConnection);
    }
}
