using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Internal;

// EF's MigrationsAssembly is internal API; EF Core is pinned to 8.0.34.
#pragma warning disable EF1001

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store.Helpers
{
    /// <summary>
    /// Creates migrations that take an <see cref="IDbContextSchema"/> with the context's schema,
    /// so that they create their tables in it; other migrations are left to EF.
    /// </summary>
    public class DbSchemaAwareMigrationAssembly : MigrationsAssembly
    {
        private readonly DbContext _context;

        public DbSchemaAwareMigrationAssembly(ICurrentDbContext currentContext, IDbContextOptions options,
            IMigrationsIdGenerator idGenerator, IDiagnosticsLogger<DbLoggerCategory.Migrations> logger)
            : base(currentContext, options, idGenerator, logger)
        {
            _context = currentContext.Context;
        }

        public override Migration CreateMigration(TypeInfo migrationClass, string activeProvider)
        {
            if (migrationClass.GetConstructor(new[] { typeof(IDbContextSchema) }) != null)
            {
                var migration = (Migration)Activator.CreateInstance(migrationClass.AsType(),
                    (_context as NoteAndAttachmentContext)?.Schema);
                migration.ActiveProvider = activeProvider;
                return migration;
            }

            return base.CreateMigration(migrationClass, activeProvider);
        }
    }
}
