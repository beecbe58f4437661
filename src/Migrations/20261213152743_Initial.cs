/*
 * Creates and drops the store's two tables, attachment and note, each with a non-clustered index
 * on Aggregate and AggregateId. The schema is given at run time, not fixed in the migration:
 * DbSchemaAwareMigrationAssembly finds the constructor that takes IDbContextSchema and passes it
 * the context's schema, or null when the context is not a NoteAndAttachmentContext. Up, Down and
 * both indexes all use the same _schema, so each object lands in one place. Column types are SQL
 * Server types.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store.Migrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        // The configured schema, or null (the default schema) when none is set, as in the context.
        private readonly string _schema;

        public Initial(IDbContextSchema schema)
        {
            // A null schema object and a schema whose Name is null or "" both become null, so
            // objects go to the default schema. A Name of "tenant_a" is kept as it is.
            _schema = string.IsNullOrEmpty(schema?.Name) ? null : schema.Name;
        }

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The schema is created only when one is named, and the design-time test expects no
            // CREATE SCHEMA when none is.
            if (_schema != null)
                migrationBuilder.EnsureSchema(_schema);

            migrationBuilder.CreateTable(
                schema: _schema,
                name: "attachment",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false, defaultValueSql: "newsequentialid()"),
                    Aggregate = table.Column<string>(type: "nvarchar(250)", maxLength: 250, nullable: false),
                    AggregateId = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    Name = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    Description = table.Column<string>(type: "nvarchar(3000)", maxLength: 3000, nullable: true),
                    Path = table.Column<string>(type: "nvarchar(500)", maxLength: 500, nullable: false),
                    Extension = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    MimeType = table.Column<string>(type: "nvarchar(500)", maxLength: 500, nullable: false),
                    Size = table.Column<long>(type: "bigint", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreatedUserId = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    DeletedDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DeletedUserId = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_attachment", x => x.Id);
                });

            // The note Id is an identity column starting at 1 and stepping by 1, so the database
            // numbers notes as they are inserted.
            migrationBuilder.CreateTable(
                schema: _schema,
                name: "note",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Aggregate = table.Column<string>(type: "nvarchar(250)", maxLength: 250, nullable: false),
                    AggregateId = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreatedUserId = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    DeletedDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DeletedUserId = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_note", x => x.Id);
                });

            // Marked non-clustered, which the script tests check as CREATE NONCLUSTERED INDEX. The
            // indexed pair is the one the listing methods take.
            migrationBuilder.CreateIndex(
                schema: _schema,
                name: "IX_attachment_Aggregate_AggregateId",
                table: "attachment",
                columns: new[] { "Aggregate", "AggregateId" })
                .Annotation("SqlServer:Clustered", false);

            migrationBuilder.CreateIndex(
                schema: _schema,
                name: "IX_note_Aggregate_AggregateId",
                table: "note",
                columns: new[] { "Aggregate", "AggregateId" })
                .Annotation("SqlServer:Clustered", false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table references the other, so they drop in either order. A schema created
            // by Up is left in place.
            migrationBuilder.DropTable(
                schema: _schema,
                name: "attachment");

            migrationBuilder.DropTable(
                schema: _schema,
                name: "note");
        }
    }
}
