/*
 * Synchronizes organization settings with the server. It loads the stored organization, sends its
 * current settings, stores the settings the server returns, and logs them as readable JSON. When
 * no organization is stored, the run is skipped with an info result.
 */
using System;
using Agents.Pos.Common;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Settings;
using Agents.TinyWorker;

namespace Agents.Pos.Core.Jobs
{
    public class SyncSettingsJob : IJob
    {
        private readonly ISettingsApiClient client;
        private readonly IOrganizationRepository organizationRepository;

        public SyncSettingsJob(ISettingsApiClient client, IOrganizationRepository organizationRepository)
        {
            // Null dependencies fail at construction rather than at the first run.
            if (client == null) throw new ArgumentNullException("client");
            if (organizationRepository == null) throw new ArgumentNullException("organizationRepository");

            this.client = client;
            this.organizationRepository = organizationRepository;
        }
        
        public JobResult Do()
        {
            var organization = this.organizationRepository.GetOrNull();
            if (organization == null)
                return JobResult.Info("Organization is not initialized. Skipping sync settings.");

            var currentSettings = organization.GetSettings();
            var result = this.client.SyncSettings(currentSettings);
            // Settings are replaced before saving, so the repository holds the server's version.
            // If SyncSettings throws, nothing is stored.
            organization.SetSettings(result.ActualSettings);
            this.organizationRepository.AddOrUpdate(organization);

            return JobResult.Info("Settings was syncronized. Current value: " + Environment.NewLine +
                                  JsonHelper.SerializeForHuman(result.ActualSettings));
        }
    }
}
