/*
 * Builds data contexts over one shared database settings object; the private constructor leaves
 * Sqlite as the way to get a factory, and each Create call makes and logs a new context.
 */
using System;
using System.Runtime.CompilerServices;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Dal
{
    public class DbContextFactory : IDisposable
    {
        private static ILogger logger { get; } = LogManager.GetCurrentClassLogger();
        private readonly IRkDatabase dbSettings;
        private readonly bool isSqlDetailedLogging;

        private DbContextFactory(IRkDatabase dbSettings, bool isSqlDetailedLogging = false)
        {
            this.dbSettings = dbSettings;
            this.isSqlDetailedLogging = isSqlDetailedLogging;
        }

        /// <summary>
        /// The compiler fills caller with the calling member's name, so each log line shows who
        /// opened the context.
        /// </summary>
        public FcDataContext Create([CallerMemberName]string caller = null)
        {
            var fc = new FcDataContext(dbSettings, isSqlDetailedLogging); 
            logger.Info($"Created rkpos data context: caller = [{caller}] Id = [{fc.Id}], UsedCount = [{FcDataContext.UsedCount}]");
            return fc;
        }
        /// <summary>
        /// Releases the settings object that every context returned by Create shares.
        /// </summary>
        public void Dispose()
        {
            dbSettings?.Dispose();
        }
        public static DbContextFactory Sqlite(string fullFilePath, bool isSqlDetailedLogging = false) =>
            new DbContextFactory(new SqliteDatabase(fullFilePath), isSqlDetailedLogging);
    }
}
