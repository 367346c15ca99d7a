using System;
using System.IO;
using Agents.Pos.Core.Dal;

namespace VelmerixAgent.Tests.Core
{
    /// <summary>A velmerix.db created from nothing in a temp directory, as VelmerixDbHelper.InitializeDb does.</summary>
    public sealed class CoreDb : IDisposable
    {
        public string Directory { get; } = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));
        public DbContextFactory Factory { get; }

        public CoreDb()
        {
            System.IO.Directory.CreateDirectory(Path.Combine(Directory, "Db"));
            Factory = DbContextFactory.Sqlite(Path.Combine(Directory, "Db", "velmerix.db"));
            using (var db = Factory.Create("InitializeDb"))
                db.Migrate();
        }

        public void Dispose()
        {
            Factory.Dispose();
            try { System.IO.Directory.Delete(Directory, true); } catch (IOException) { }
        }
    }
}
