// STAND-IN: a replacement for SQL Server, the store's real host, which can't be had here. It hands
// on to EF Core's SQLite provider: an open in-memory SQLite database with the tables made from the
// project's own model. Tests and the example run the store on it; the library itself keeps
// UseSqlServer.
using System;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store.Stubs
{
    public sealed class SqliteStore : IDisposable
    {
        private readonly SqliteConnection _connection = new SqliteConnection("Data Source=:memory:");

        /// <summary>
        /// Options on the one open connection, for a fresh context per call.
        /// </summary>
        public DbContextOptions<NoteAndAttachmentContext> Options { get; }

        public SqliteStore()
        {
            _connection.Open();
            // SQL Server's default for attachment ids; EF's SQLite provider stores a Guid as
            // upper-case text, so lookups by Id find the rows that this default fills.
            _connection.CreateFunction("newsequentialid", () => Guid.NewGuid().ToString().ToUpperInvariant());
            Options = new DbContextOptionsBuilder<NoteAndAttachmentContext>().UseSqlite(_connection).Options;
            using var context = new NoteAndAttachmentContext(Options);
            context.Database.EnsureCreated();
        }

        public void Dispose() => _connection.Dispose();
    }
}
