using System;
using System.IO;
using System.Runtime.CompilerServices;

#nullable disable

namespace Agents.Pos.Core.Dal
{
    /// <summary>
    /// Фабрика контекста базы данных. 
    /// </summary>
    public class DbContextFactory : IDisposable
    {
        #region [Public]

        /// <summary>
        /// Для юнт тестов. Сносит к чертовой матери базу данных, создает новую пустую с текущими настройками, 
        /// </summary>
        public static DbContextFactory RecreateDbForTests()
        {
            // The test database sits next to the binaries and is deleted first, so every call
            // starts from an empty schema built by the current migrations.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test.db");
            if (File.Exists(path))
                File.Delete(path);

            // Migrate runs on a short-lived context, and the returned factory keeps the same
            // settings, so later contexts see the migrated schema.
            DbContextFactory factory = Sqlite(path);
            using (PosDataContext context = factory.Create())
                context.Migrate();
            return factory;
        }

        public static DbContextFactory Sqlite(string filepath)
        {
            return new DbContextFactory(
                new SqliteDatabase(filepath));
        }
        #endregion

        /// <summary>
        /// Спуск контекста с исходными настройками
        /// </summary>
        private DbContextFactory(IDatabaseSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Все что мы можем менять при создании постоянного контекста с базой данных
        /// </summary>
        private readonly IDatabaseSettings settings;
        
        /// <summary>
        /// Создать и получить контекст
        /// </summary>
        public PosDataContext Create([CallerMemberName] string caller = null)
        {
            PosDataContext context = new PosDataContext(settings);

            var logger = NLog.LogManager.GetCurrentClassLogger();
            logger.Info($"Creating db context by {caller} ({context.Id},{PosDataContext.GetUsedCount()})");

            
            return context;
        }

        /// <summary>
        /// Уничтожить
        /// </summary>
        public void Dispose()
        {
            // Closes the single connection that every context from this factory was configured
            // with.
            settings?.Dispose();
        }
    }
}
