/*
 * Copies r_keeper low price limits into the local price-limit store when r_keeper's "prices"
 * reference version is newer than the stored one. Do keeps that version in the settings repository
 * under PriceLimitsVersion. It reads the reference list and, on a newer version, loads price
 * entries filtered by the configured price type and the psLoLimit species, along with all menu
 * items. It then replaces the whole local table through SaveData. The new version is saved only
 * after a non-empty reload, so an empty or failed fetch is retried on the next run.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.Pos.Common;
    using Agents.Pos.Velmerix.Rk.Bll.Model;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Bll.Xml;
    using Agents.TinyWorker;
    using Module.Rk7XmlInterface.Client.Dto;
    using Module.Rk7XmlInterface.Client.Dto.Request;
    using Module.Rk7XmlInterface.Client.Dto.Response;
    using NLog;
    using NLogExtensions;

    using Rk7XmlInterfaceRequestFactory = Module.Rk7XmlInterface.Client.Rk7XmlInterfaceRequestFactory;

    public class PriceLimitsSyncJob : IJob
    {
        private const string PriceLimitsVersionSettingName = "PriceLimitsVersion";

        /// <summary>
        /// The "-1" default is lower than any non-negative r_keeper version, so the first run
        /// always syncs. For example, stored -1 and remote 5 leads to a sync.
        /// </summary>
        private const string DefaultPriceLimitsVersionSettingValue = "-1";

        private readonly IPriceLimitsRepository repoPriceLimits;

        private readonly ISettingInfoRepository repoSettings;

        private readonly RkAppSettings settings;

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly Module.Rk7XmlInterface.Client.Rk7XmlInterfaceClient rk7Client;

        public PriceLimitsSyncJob(IPriceLimitsRepository repoPriceLimits, ISettingInfoRepository repoSettings, RkAppSettings settings)
        {
            this.repoPriceLimits = repoPriceLimits;
            this.repoSettings = repoSettings;
            this.settings = settings;
            this.rk7Client = Rk7ClientFactory.Create(settings.RkeeperXmlInterface);
        }

        /// <summary>
        /// Every exception is turned into JobResult.Error with its type, message and stack trace,
        /// and the end of execution is always logged.
        /// </summary>
        public JobResult Do()
        {
            this.logger.Debug("Execution begin");
            try
            {
                var priceLimitsVersionSetting = this.repoSettings.GetByName(PriceLimitsVersionSettingName);
                if (priceLimitsVersionSetting == null)
                {
                    priceLimitsVersionSetting = new SettingInfo
                        {
                            SettingName = PriceLimitsVersionSettingName, 
                            SettingValue = DefaultPriceLimitsVersionSettingValue
                        };
                    this.repoSettings.Save(priceLimitsVersionSetting);
                }

                this.logger.Debug("local DB price limit version [" + JsonHelper.SerializeForHuman(priceLimitsVersionSetting) + "]");

                int lastStoredVersion;
                // If parsing fails, lastStoredVersion stays 0, so any remote version above 0
                // triggers a sync.
                int.TryParse(priceLimitsVersionSetting.SettingValue, out lastStoredVersion);

                var getRefListResult = this.rk7Client.CallAsync<Rk7QueryResultGetRefList>(Rk7XmlInterfaceRequestFactory.GetRefList()).GetAwaiter().GetResult();
                // The "prices" reference is matched without regard to case. SingleOrDefault throws
                // if r_keeper lists it more than once, and that is reported through the catch
                // block.
                var priceInfoRk7Reference = getRefListResult.Rk7References.SingleOrDefault(rr => string.Equals(rr.RefName, "prices", StringComparison.InvariantCultureIgnoreCase));
                if (priceInfoRk7Reference == null)
                {
                    throw new NullReferenceException("Price info instance in reference list not found");
                }

                // The stored value is changed here only in memory. It is persisted at the end, and
                // only when price data was actually reloaded. For example, stored 5 and remote 5
                // skips the sync entirely.
                if (priceInfoRk7Reference.DataVersion > lastStoredVersion)
                {
                    priceLimitsVersionSetting.SettingValue = priceInfoRk7Reference.DataVersion.ToString();
                    var priceTypeFilter = new List<Rk7PropFilter>
                        {
                            new Rk7PropFilter
                                {
                                    Kind = Rk7PropFilterKindEnum.Prop,
                                    Masked = Rk7PropFilterMaskedEnum.Ok, 
                                    PropName = "PriceType",
                                    PropValue = this.settings.Rkeeper.PriceType.Id.ToString()
                                },
                            new Rk7PropFilter
                                {
                                    Kind = Rk7PropFilterKindEnum.Prop,
                                    Masked = Rk7PropFilterMaskedEnum.Ok, 
                                    PropName = "Species", 
                                    PropValue = "psLoLimit"
                                }
                        };
                    var priceInfo = this.rk7Client.CallAsync<Rk7QueryResultGetRefData<Rk7ReferenceInfoGeneric<Rk7ReferenceItemPrice>>>(
                        Rk7XmlInterfaceRequestFactory.GetRefData(
                            Rk7ReferenceEnum.Prices,
                            null,
                            null,
                            null,
                            filters: priceTypeFilter)).GetAwaiter().GetResult();
                    this.logger.Debug("r_keeper Prices dictionary: [" + XmlSerializerHelper.Current.SerializeToXml(priceInfo, System.Text.Encoding.UTF8) + "]");

                    var menuItems = this.rk7Client.CallAsync<Rk7QueryResultGetRefData<Rk7ReferenceInfoMenuItems>>(
                        Rk7XmlInterfaceRequestFactory.GetRefData(
                            Rk7ReferenceEnum.MenuItems,
                            null,
                            null,
                            null,
                            twoTableMode: true)).GetAwaiter().GetResult();
                    // Existing limits are cleared only when r_keeper returned at least one price.
                    // An empty answer keeps the old data and the old version.
                    if (priceInfo.Rk7Reference.Items.Any())
                    {
                        this.repoPriceLimits.RemoveAll();
                        this.logger.Debug("All price_limits data removed");

                        this.logger.Debug("Begin pricessing  Prices data");

                        foreach (var priceLimit in priceInfo.Rk7Reference.Items)
                        {
                            // Each price is matched to the menu item whose Ident, as a string,
                            // equals the price's ObjectId, ignoring case. Prices with no matching
                            // menu item are skipped in SaveData.
                            this.SaveData(priceLimit, menuItems.Rk7Reference.Items.FirstOrDefault(imi => string.Equals(imi.Ident.ToString(), priceLimit.ObjectId, StringComparison.InvariantCultureIgnoreCase)));
                        }

                        this.logger.Debug("End processing Prices data");

                        this.repoSettings.Save(priceLimitsVersionSetting);
                        this.logger.Debug("Prices version number stored");
                    }
                }
                
                return JobResult.Info("Price limits sync job done");
            }
            catch (Exception e)
            {
                return JobResult.Error($"Price limits sync job error, Exception[{e.GetType().Name}], Message[{e.Message}], Stack trace[{e.StackTrace}]");
            }
            finally
            {
                this.logger.Debug("Execution end");
            }
        }

        /// <summary>
        /// Stores one price limit keyed by the menu item's GUID. The raw value is divided by 100
        /// and rounded to 2 places away from zero. For example, "12345" becomes 123.45 and
        /// "12345.5" becomes 123.46. MaxPrice is left unset.
        /// </summary>
        private void SaveData(Rk7ReferenceItemPrice priceLimit, Rk7ReferenceItemMenuItem menuItem)
        {
            this.logger.Debug("Storing price limit in local DB");

            if (menuItem == null)
            {
                this.logger.Debug("Nothing to store");
                return;
            }

            this.logger.Debug("PriceLimit [" + XmlSerializerHelper.Current.SerializeToXml(priceLimit, System.Text.Encoding.UTF8) + "]");
            this.logger.Debug("MenuItem [" + XmlSerializerHelper.Current.SerializeToXml(menuItem, System.Text.Encoding.UTF8) + "]");
            decimal value;
            // An unparsable value leaves 0, and values at or above long.MaxValue are also stored
            // as 0.
            decimal.TryParse(priceLimit.Value, out value);
            if (value >= long.MaxValue)
            {
                value = 0;
            }

            var priceLimitInfo = new PriceLimitInfo
                {
                    Guid = menuItem.GuidString, 
                    PriceType = priceLimit.PriceType.ToString(), 
                    Species = "Species", 
                    Modifiers = priceLimit.Modifiers, 
                    ObjectId = priceLimit.ObjectId, 
                    MinPrice = Math.Round(value / 100, 2, MidpointRounding.AwayFromZero),
                    MaxPrice = null
                };
            this.repoPriceLimits.Save(priceLimitInfo);
        }
    }
}
