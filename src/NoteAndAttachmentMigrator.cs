/*
 * Applies pending Entity Framework migrations for the notes-and-attachments context over a
 * connection supplied by the caller. Migrations are placed in the configured schema.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Data.Common;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Brirelia.BuildingBlocks.NotesAndAttachments.Store.Helpers;
using System;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class NoteAndAttachmentMigrator : INoteAndAttachmentMigrator
    {
        private readonly IDbContextSchema _schema;
        public NoteAndAttachmentMigrator(IDbContextSchema schema)
        {
            _schema = schema;
        }
        /// <summary>
        /// Builds fresh options around the given connection instead of using injected ones, so the
        /// caller decides which database is migrated.
        /// </summary>
        public void ApplyMigration(DbConnection dbConnection)
        {
            var builder = new DbContextOptionsBuilder<NoteAndAttachmentContext>();


            builder.UseSqlServer(dbConnection, options =>
            {
                // The history table lives in the configured schema, so each schema tracks its
                // applied migrations separately.
                options.MigrationsHistoryTable("_EFMigrationHistory", _schema.Name);
                options.MigrationsAssembly(
                typeof(NoteAndAttachmentContext).GetTypeInfo().Assembly.GetName().Name
                );

                // Retries failed operations up to 3 times, with at most 5 seconds between
                // attempts.
                options.EnableRetryOnFailure(3, TimeSpan.FromSeconds(5), null);
            })
           .ReplaceService<IMigrationsAssembly, DbSchemaAwareMigrationAssembly>();



            // The context gets a new schema object built from the same name. It is disposed when
            // the method returns, after Migrate has applied every pending migration.
            using var ctx = new NoteAndAttachmentContext(builder.Options, new DbContextSchema( _schema.Name));
            ctx.Database.Migrate();
        }
    }
}
