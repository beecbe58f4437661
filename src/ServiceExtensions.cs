/*
 * Registers the notes-and-attachments store in a dependency injection container: a schema, user
 * provider, migrator, service and a scoped SQL Server DbContext built on the caller's connection
 * factory, with migrations resolved by a schema-aware migrations assembly.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Brirelia.BuildingBlocks.NotesAndAttachments.Store.Helpers;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public static class ServiceExtensions
    {
        public static readonly string _defaultSchema = "notesandattachments";
        public static IServiceCollection AddNoteAndAttachmentStore(this IServiceCollection services,
            Func<IServiceProvider, NotesAndAttachmentsUser> userFactory,
            Func<IServiceProvider, IDbConnection> connectionFactory,
            IDbContextSchema sqlServerSchema = null)
        {
            // With no schema passed, the default name is used.
            var schema = sqlServerSchema?.Name ?? _defaultSchema;
            services.AddSingleton<IDbContextSchema>(x => sqlServerSchema ?? new DbContextSchema(_defaultSchema));

            // TryAdd keeps any user provider registered earlier, so the null provider is only a
            // fallback.
            services.TryAddScoped<INotesAndAttachmentsUserProvider, NullNotesAndAttachmentsUserProvider>();
            services.AddScoped<INoteAndAttachmentMigrator, NoteAndAttachmentMigrator>();
            services.AddScoped<INoteAndAttachmentService, NoteAndAttachmentService>();
            services.AddScoped<INotesAndAttachmentsUser, NotesAndAttachmentsUser>(userFactory);

            services.AddDbContext<NoteAndAttachmentContext>((sp, options) =>
            {
                // Both the options callback and the connection factory run per context, so each
                // scope gets its own connection.
                options.UseSqlServer(connectionFactory(sp) as DbConnection, sqlOptions =>
                {
                    // The migration history table lives in the same schema as the store's tables.
                    sqlOptions.MigrationsHistoryTable("_EFMigrationHistory", schema);
                    sqlOptions.MigrationsAssembly(typeof(NoteAndAttachmentContext).GetTypeInfo().Assembly.GetName().Name);
                    // Up to three retries on transient SQL errors, each delay capped at five
                    // seconds; null adds no extra error numbers.
                    sqlOptions.EnableRetryOnFailure(maxRetryCount: 3, maxRetryDelay: TimeSpan.FromSeconds(5), errorNumbersToAdd: null);
                })
                    .ReplaceService<IMigrationsAssembly, DbSchemaAwareMigrationAssembly>();

            }, ServiceLifetime.Scoped, ServiceLifetime.Scoped);

            return services;
        }
    }
}
