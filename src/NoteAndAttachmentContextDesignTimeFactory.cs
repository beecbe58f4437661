/*
 * Lets Entity Framework design-time tools build the context outside the running application. The
 * args passed by the tooling are ignored.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Migrations;
using Brirelia.BuildingBlocks.NotesAndAttachments.Store.Helpers;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class NoteAndAttachmentContextDesignTimeFactory : IDesignTimeDbContextFactory<NoteAndAttachmentContext>
    {
        public NoteAndAttachmentContext CreateDbContext(string[] args)
        {
            var builder = new DbContextOptionsBuilder<NoteAndAttachmentContext>();

            // Uses a fixed local SQL Server database with integrated security. The same
            // IMigrationsAssembly replacement as the runtime migrator is applied so that
            // migrations are generated the way they will later be applied.
            builder.UseSqlServer(@"Server=localhost;Database=NotesAndAttachment;Trusted_Connection=True;")
                .ReplaceService<IMigrationsAssembly, DbSchemaAwareMigrationAssembly>();
            return new NoteAndAttachmentContext(builder.Options);
        }
    }
}
