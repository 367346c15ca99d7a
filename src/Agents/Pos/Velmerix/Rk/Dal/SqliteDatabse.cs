/*
 * Owns one SQLite connection, which the constructor opens and switches to write-ahead logging.
 * OnConfiguring lends that connection to every context, so all contexts share it until Dispose
 * closes it.
 */
using System;
using Agents.Pos.Velmerix.Rk.Bll;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Velmerix.Rk.Dal
{
    public class SqliteDatabase : IRkDatabase, IDisposable
    {
        private readonly string fullFilePath;
        private readonly SqliteConnection sqliteConnection;

        /// <summary>
        /// The default file name is resolved against the current working directory.
        /// </summary>
        public SqliteDatabase(string fullFilePath = "rkpos.db")
        {
            this.fullFilePath = fullFilePath;
            sqliteConnection = new SqliteConnection($"Filename={fullFilePath};");
            sqliteConnection.Open();
            using (var cmd = sqliteConnection.CreateCommand())
            {
                // SQLite stores WAL journal mode in the database file, so the setting persists
                // across connections.
                cmd.CommandText = "" +
                                  "PRAGMA journal_mode=WAL;" +
                                  "";

                cmd.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            sqliteConnection.Close();
        }

        public void Migrate(DbContext dataContext)
        {
            // Applies pending migrations to the database behind the given context.
            dataContext.Database.Migrate();
        }

        public void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite(sqliteConnection);
        }
    }
}
