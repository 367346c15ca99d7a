/*
 * Prepares the agent's local storage and organization settings. InitializeDb makes a Db folder
 * beside the application, points a SQLite context factory at a database file there, applies
 * migrations and returns the factory. InitializeActualSettings syncs the stored organization
 * record with the configured external id and pin, creating the record from default settings when
 * none exists, and returns the settings derived from it.
 */
using System.IO;
using Agents.Pos.Core.Dal;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Models;
using Agents.Pos.Core.Settings;
using Agents.Pos.Core.StoredItems;
using Agents.Pos.Velmerix.App.Settings;
using NLog;

namespace Agents.Pos.Velmerix.App.AppBuilding
{
    public static class VelmerixDbHelper
    {
        private static readonly ILogger log = LogManager.GetCurrentClassLogger();

        public static ActualSettings InitializeActualSettings(AppVelmerixSettings appSettings, IOrganizationRepository organizationRepository)
        {
            var organization = organizationRepository.GetOrNull();

            // An existing record keeps all its stored settings; only the external id and pin are
            // overwritten from configuration, so configured defaults apply only on first creation.
            if (organization != null)
            {
                organization.StoredItem.ExternalId = appSettings.ExternalId;
                organization.StoredItem.Password = appSettings.Pin;
                organizationRepository.AddOrUpdate(organization);
                return organization.StoredItem.ToActualSettings();
            }

            var settings = GetDefaultActualSettings(appSettings);

            var orgStoredItem = new OrganizationStoredItem
                                {
                                    ExternalId = appSettings.ExternalId,
                                    Password = appSettings.Pin,
                                };
            orgStoredItem.FillFromSettings(settings);
            organizationRepository.AddOrUpdate(new Organization(orgStoredItem));
            return orgStoredItem.ToActualSettings();
        }

        private static ActualSettings GetDefaultActualSettings(AppVelmerixSettings appSettings)
        {
            var orgSettings = appSettings.OrganizationDefaultSettings;
            // Falls back to ActualSettings.Default when no defaults are configured or their
            // conversion yields null.
            return orgSettings?.ToActualSettings() ?? ActualSettings.Default;
        }

        public static DbContextFactory InitializeDb()
        {
            var databaseDirectory = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Db");
            if (!Directory.Exists(databaseDirectory))
            {
                Directory.CreateDirectory(databaseDirectory);
            }

            var posDatabaseFile = Path.Combine(databaseDirectory, "velmerix.db");

            log.Info("Using sqlite db \"" + posDatabaseFile + "\"");

            log.Info("Migrating...");

            var dbContextFactory = DbContextFactory.Sqlite(posDatabaseFile);

            // This context exists only to run migrations and is disposed at once; callers create
            // their own contexts from the returned factory.
            using (var db = dbContextFactory.Create("InitializeDb"))
            {
                db.Migrate();
            }

            return dbContextFactory;
        }
    }
}
