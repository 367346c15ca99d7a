/*
 * Supplies SQLite settings to contexts. The connection is opened once in the constructor and
 * switched to WAL journaling. That same open connection is passed to every context built with
 * these settings. It stays open until Dispose closes it.
 */
using System;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace Agents.Pos.Core.Dal
{
    internal class SqliteDatabase : IDatabaseSettings, IDisposable
    {
        public SqliteDatabase(string fileName = "pos.db")
        {
            // Rejects null, empty or whitespace names before any connection is made.
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentException(nameof(fileName));

            sqliteConnection = new SqliteConnection($"Data Source={fileName};");
            sqliteConnection.Open();
            using (SqliteCommand command = sqliteConnection.CreateCommand())
            {
                command.CommandText = "PRAGMA journal_mode=WAL;";
                command.ExecuteNonQuery();
            }
        }

        private readonly SqliteConnection sqliteConnection;

        /// <summary>
        /// Applies the pending EF Core migrations to the context's database.
        /// </summary>
        public void Migrate(DbContext dataContext)
        {
            dataContext.Database.Migrate();
        }

        public void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite(sqliteConnection);
        }

        public void Dispose()
        {
            sqliteConnection.Close();
        }
    }
}
