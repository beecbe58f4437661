/*
 * Registers the store in a fresh service collection with a fixed current user and a SQL Server
 * connection factory, then resolves everything from a scope. It checks which implementations are
 * registered, that a user provider registered earlier is kept, and which schema the context gets.
 * Migration scripts from the SQL Server migrator show that every table, index and the history
 * table land in that schema.
 */
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store.Tests
{
    // A host registers the store, and the migration's T-SQL is checked; nothing here opens the SQL Server connection.
    public class ServiceExtensionsTests
    {
        private class HostUserProvider : INotesAndAttachmentsUserProvider
        {
            public Task<INotesAndAttachmentsUser> GetUser(string id) =>
                Task.FromResult<INotesAndAttachmentsUser>(new NotesAndAttachmentsUser(id, "Host " + id));
        }

        private static IServiceScope Register(IServiceCollection services, IDbContextSchema schema = null)
        {
            // A null schema leaves the choice to the extension, and the first test expects
            // notesandattachments.
            services.AddNoteAndAttachmentStore(_ => new NotesAndAttachmentsUser("u1", "Ana"),
                _ => new SqlConnection("Server=localhost;Database=Store;"), schema);
            return services.BuildServiceProvider().CreateScope();
        }

        [Fact]
        public void Registers_service_migrator_current_user_and_default_schema()
        {
            using var scope = Register(new ServiceCollection());
            var provider = scope.ServiceProvider;

            Assert.IsType<NoteAndAttachmentService>(provider.GetRequiredService<INoteAndAttachmentService>());
            Assert.IsType<NoteAndAttachmentMigrator>(provider.GetRequiredService<INoteAndAttachmentMigrator>());
            Assert.IsType<NullNotesAndAttachmentsUserProvider>(provider.GetRequiredService<INotesAndAttachmentsUserProvider>());
            // The current user comes from the factory passed at registration, not from the user
            // provider.
            Assert.Equal("Ana", provider.GetRequiredService<INotesAndAttachmentsUser>().Name);
            Assert.Equal("notesandattachments", provider.GetRequiredService<IDbContextSchema>().Name);
            var context = provider.GetRequiredService<NoteAndAttachmentContext>();
            Assert.Equal("notesandattachments", context.Schema.Name);
            // The migration history table sits in the same schema as the tables.
            Assert.Contains("[notesandattachments].[_EFMigrationHistory]", context.GetService<IMigrator>().GenerateScript());
        }

        [Fact]
        public void Keeps_the_hosts_user_provider_and_the_given_schema()
        {
            var services = new ServiceCollection();
            services.AddScoped<INotesAndAttachmentsUserProvider, HostUserProvider>();
            // The host's provider is registered before the store, so the extension must not
            // replace it.
            using var scope = Register(services, new DbContextSchema("tenant_a"));
            var provider = scope.ServiceProvider;

            Assert.IsType<HostUserProvider>(provider.GetRequiredService<INotesAndAttachmentsUserProvider>());
            var context = provider.GetRequiredService<NoteAndAttachmentContext>();
            Assert.Equal("tenant_a", context.Schema.Name);

            var script = context.GetService<IMigrator>().GenerateScript();
            // The given schema reaches the migration through DbSchemaAwareMigrationAssembly, so
            // the script creates it first and qualifies every table and index with it.
            Assert.Contains("CREATE SCHEMA [tenant_a]", script);
            Assert.Contains("CREATE TABLE [tenant_a].[note]", script);
            Assert.Contains("CREATE TABLE [tenant_a].[attachment]", script);
            Assert.Contains("CREATE TABLE [tenant_a].[_EFMigrationHistory]", script);
            Assert.Contains("CREATE NONCLUSTERED INDEX [IX_note_Aggregate_AggregateId] ON [tenant_a].[note]", script);
            Assert.Contains("CREATE NONCLUSTERED INDEX [IX_attachment_Aggregate_AggregateId] ON [tenant_a].[attachment]", script);
        }
    }
}
