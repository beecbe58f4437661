/*
 * Builds the context through the design-time factory with no arguments and generates the full
 * migration script. It expects unqualified table names and no schema creation, meaning the
 * migration received no schema name.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Xunit;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store.Tests
{
    // Migration tooling builds its context from the design-time factory, in the default schema.
    public class DesignTimeFactoryTests
    {
        [Fact]
        public void The_design_time_context_scripts_both_tables_in_the_default_schema()
        {
            using var context = new NoteAndAttachmentContextDesignTimeFactory().CreateDbContext(new string[0]);

            var script = context.GetService<IMigrator>().GenerateScript();

            Assert.Contains("CREATE TABLE [note]", script);
            Assert.Contains("CREATE TABLE [attachment]", script);
            // A CREATE SCHEMA here would mean a schema reached the migration by another path.
            Assert.DoesNotContain("CREATE SCHEMA", script);
        }
    }
}
