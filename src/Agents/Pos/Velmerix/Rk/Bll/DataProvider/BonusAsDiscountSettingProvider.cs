/*
 * Reads from the cash server which of three configured bonus currencies are marked to be
 * calculated as a discount, and caches that answer for three minutes. Get loads synchronously on
 * the very first call; after that it returns the cached value and, once it has expired, starts a
 * background reload. Reloads run through LoadNewValueIfNeed, which re-checks the expiry under a
 * lock, so overlapping triggers fetch only once. GetFromServer queries the currency reference
 * filtered to the three GUIDs and turns the result into three flags.
 */
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Request;
using Module.Rk7XmlInterface.Client.Dto.Response;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider
{
    public sealed class BonusAsDiscountSettingProvider : IBonusAsDiscountSettingProvider
    {
	    private readonly Rk7XmlInterfaceClient rk7Client;
	    private readonly SettingExtItem ffBonusCurrency;
	    private readonly SettingExtItem tsBonusCurrency;
	    private readonly SettingExtItem tsBonusCurrency2Fr;
		private readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly object syncObj = new object();

        private readonly TimeSpan Ttl = TimeSpan.FromMinutes(3);

        /// <summary>
        /// Null until the first successful load; Get uses that to tell a cold start from an expired
        /// cache.
        /// </summary>
        private DateTime? expirationTime;
        private BonusAsDiscountCashserverSetting value;

        public BonusAsDiscountSettingProvider(
            Rk7XmlInterfaceClient rk7Client,
            SettingExtItem ffBonusCurrency,
            SettingExtItem tsBonusCurrency,
            SettingExtItem tsBonusCurrency2Fr)
        {
	        this.rk7Client			= rk7Client ?? throw new ArgumentNullException(nameof(rk7Client));
	        this.ffBonusCurrency	= ffBonusCurrency ?? throw new ArgumentNullException(nameof(ffBonusCurrency));
	        this.tsBonusCurrency	= tsBonusCurrency ?? throw new ArgumentNullException(nameof(tsBonusCurrency));
	        this.tsBonusCurrency2Fr = tsBonusCurrency2Fr ?? throw new ArgumentNullException(nameof(tsBonusCurrency2Fr));
		}

        public BonusAsDiscountCashserverSetting Get()
        {
            // Cold start: the caller waits for the load, and a server error propagates to it.
            if (!expirationTime.HasValue)
            {
                LoadNewValueIfNeed();
                return value;
            }

            // An expired value is still returned while the reload runs, so callers never block
            // after the first load.
            if (expirationTime < DateTime.Now)
                LoadNewValueIfNeedInBackground();

            return value;
        }

        /// <summary>
        /// Fire-and-forget reload; exceptions are logged, and the old value and expiry stay in
        /// place, so the next Get after expiry schedules another attempt.
        /// </summary>
        public void LoadNewValueIfNeedInBackground()
        {
            Task.Factory.StartNew((() =>
            {
                try
                {
                    LoadNewValueIfNeed();
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Error on the backgroud invoke LoadNewValueIfNeed");
                }
            }));
        }

        private void LoadNewValueIfNeed()
        {
            lock (syncObj)
            {
                // Second check inside the lock: a thread that waited on the lock finds the fresh
                // expiry and skips the server call.
                if (!expirationTime.HasValue || expirationTime < DateTime.Now)
                {
                    logger.Info("Begin load bonus as discount settings");
                    // If GetFromServer throws, expirationTime is not advanced, so the next call
                    // retries.
                    value = GetFromServer();

	                expirationTime = DateTime.Now.Add(Ttl);
                    logger.Info($"Bonus as discount settings was loaded: {value}, expiration time: {expirationTime}");
                }
            }
        }

        private BonusAsDiscountCashserverSetting GetFromServer()
        {
	        // Keeps only items whose CalcAsDiscount is non-zero and parses their GUID strings in
	        // the braced "B" format; a GUID missing from the reply yields a false flag.
	        var enabledCurrenciesForBonusAsDiscount = GetCurrenciesRef(
					ffBonusCurrency.Guid,
					tsBonusCurrency.Guid,
					tsBonusCurrency2Fr.Guid)
				.Rk7Reference
				.Items
				.Where(x => x.CalcAsDiscount != 0)
				.Select(x => Guid.ParseExact(x.GuidString, "B"))
				.ToArray();

	        return new BonusAsDiscountCashserverSetting()
	        {
		        EnabledForFf	= enabledCurrenciesForBonusAsDiscount.Contains(ffBonusCurrency.Guid),
		        EnabledForTs	= enabledCurrenciesForBonusAsDiscount.Contains(tsBonusCurrency.Guid),
		        EnabledForTs2Fr	= enabledCurrenciesForBonusAsDiscount.Contains(tsBonusCurrency2Fr.Guid),
	        };
		}

		private Rk7QueryResultGetRefData<Rk7ReferenceInfoGeneric<Rk7ReferenceItemCurrency>> GetCurrenciesRef(params Guid[] guids)
		{
			// Builds a pipe-separated, upper-cased list of braced GUIDs for the mask filter, e.g.
			// two GUIDs give "{A...}|{B...}".
			var guidsFilter = string
				.Join(
					"|",
					guids
						.Select(g => g.ToString("B")))
				.ToUpper();

			var request = Rk7XmlInterfaceRequestFactory
				.GetRefData(
					Rk7ReferenceEnum.Currency,
					propFilters: new List<Rk7PropFilter>
					{
						new Rk7PropFilter
						{
							Masked		= Rk7PropFilterMaskedEnum.Mask,
							PropName	= nameof(Rk7ReferenceItemCurrency.GuidString),
							PropValue	= guidsFilter,
						}
					});

			// Blocks on the async client call; this method runs inside the lock in
			// LoadNewValueIfNeed.
			return rk7Client
				.CallAsync<Rk7QueryResultGetRefData<Rk7ReferenceInfoGeneric<Rk7ReferenceItemCurrency>>>(request)
				.GetAwaiter()
				.GetResult();
		}
	}
}
