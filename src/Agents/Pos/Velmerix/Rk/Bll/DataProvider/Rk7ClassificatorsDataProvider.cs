/*
 * Serves classificator-group reference data from the cash server, caching one result per filter
 * for five minutes. GetFilteredDataAsync loads a filter's data synchronously the first time it is
 * seen. After the entry expires, the method returns the stale data and refreshes it in the
 * background via LoadDataAsync. Errors are logged, and the caller receives a null result instead
 * of a faulted task.
 */
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Request;
using Module.Rk7XmlInterface.Client.Dto.Response;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider
{
	public class Rk7ClassificatorsDataProvider : IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter>
	{
		private static readonly TimeSpan CacheRefreshTimeout = TimeSpan.FromMinutes(5);

		/// <summary>
		/// Requests all child items of active entries only, without macro properties or blob data.
		/// </summary>
		public static readonly ClassificatorsFilter DefaultFilter = new ClassificatorsFilter(null, null, null, ascii:
			false, isIgnoreEnums: false, isIgnoreDefaults: false, withChildItems: Rk7WithChildItemsEnum.All,
			isOnlyActive: true, isWithMacroProp: false, isWithBlobData: false);

		private readonly Rk7XmlInterfaceClient rk7Client;
		private readonly Rk7XmlInterfaceCredentials rk7Credentials;
		private readonly ILogger logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Maps each filter, compared by ClassificatorsFilter's own equality, to its loaded data
		/// and the time after which it counts as stale.
		/// </summary>
		private readonly ConcurrentDictionary<ClassificatorsFilter, KeyValuePair<Rk7ReferenceInfoClassificatorGroups, DateTime>> resultDictionary = new ConcurrentDictionary<ClassificatorsFilter, KeyValuePair<Rk7ReferenceInfoClassificatorGroups, DateTime>>();

		public Rk7ClassificatorsDataProvider(RkeeperXmlInterfaceInfo settings)
		{
			rk7Client = Rk7ClientFactory.Create(settings);

			var httpCashBoxServerUri = new UriBuilder(settings.HttpCashBoxServer.Schema, settings.HttpCashBoxServer.Host, settings.HttpCashBoxServer.Port).Uri;
			ServicePointManager.ServerCertificateValidationCallback += delegate (object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
			{
				var request = sender as HttpWebRequest;
				return request != null && (request.RequestUri.IsLoopback ||
											Uri.Compare(request.RequestUri,
														httpCashBoxServerUri,
														UriComponents.Scheme | UriComponents.Host | UriComponents.StrongPort,
														UriFormat.UriEscaped,
														StringComparison.OrdinalIgnoreCase) == 0) || sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
			};
			rk7Credentials = new Rk7XmlInterfaceCredentials
			{
				Username = settings.HttpCashBoxServer.User.Username,
				Password = settings.HttpCashBoxServer.User.Password
			};
		}

		public Task<Rk7ReferenceInfoClassificatorGroups> GetFilteredDataAsync(ClassificatorsFilter filter)
		{
			if (filter == null)
			{
				throw new ArgumentNullException(nameof(filter));
			}

			var result = new TaskCompletionSource<Rk7ReferenceInfoClassificatorGroups>();

			try
			{
				logger.Debug($"begin query data with filter={filter}");

				// The factory blocks on LoadDataAsync, so the first request for a filter waits for
				// the server. If that load fails, nothing is added, and the outer catch returns
				// null. ConcurrentDictionary may run the factory more than once for concurrent
				// first requests, but it keeps only one result.
				var value = resultDictionary.GetOrAdd(
					filter,
					f => new KeyValuePair<Rk7ReferenceInfoClassificatorGroups, DateTime>(
						LoadDataAsync(f).Result,
						DateTime.Now.Add(CacheRefreshTimeout)));

				// Every call that sees the expired entry starts its own reload until one of them
				// finishes and replaces the entry.
				if (value.Value < DateTime.Now)
				{
					#pragma warning disable 4014
					LoadDataAsync(filter).ContinueWith(task =>
					#pragma warning restore 4014
						{
							if (task.Exception != null)
							{
								logger.Error(task.Exception);
							}
							else if (task.Result != null)
							{
								// Only a successful, non-null result overwrites the entry and
								// pushes the expiry forward; on failure the stale entry stays and
								// triggers another reload on the next call.
								resultDictionary[filter] = new KeyValuePair<Rk7ReferenceInfoClassificatorGroups, DateTime>(task.Result, DateTime.Now.Add(CacheRefreshTimeout));
							}
						});
				}

				logger.Debug($"end query data with ttl={value.Value}");

				// The task is already completed when returned, so awaiting callers continue
				// synchronously.
				result.SetResult(value.Key);
				return result.Task;
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				// Failures are reported as a completed task with null, so callers must check for
				// null rather than catch.
				result.SetResult(null);
				return result.Task;
			}
		}

		private async Task<Rk7ReferenceInfoClassificatorGroups> LoadDataAsync(ClassificatorsFilter filter)
		{
			var request = Rk7XmlInterfaceRequestFactory.GetRefData(Rk7ReferenceEnum.ClassificatorGroups, filter.RefItemIdent, filter.RefItemGuid, filter.PropMask, filter.IsWithMacroProp, filter.IsWithBlobData, filter.IsMacroPropTags, filter.WithChildItems, filter.IsIgnoreEnums, filter.IsIgnoreDefaults, filter.IsOnlyActive);
			logger.Debug(XmlSerializerHelper.Current.SerializeToXml(request.RequestQueryPacket, Encoding.UTF8));
			var result = await rk7Client.CallAsync<Rk7QueryResultGetRefData<Rk7ReferenceInfoClassificatorGroups>>(request);
			logger.Debug(XmlSerializerHelper.Current.SerializeToXml(result, Encoding.UTF8));

			// A non-Ok status becomes an exception naming the filter and the server's error text;
			// it reaches callers through the cache logic above.
			if (result.Status != Rk7QueryResultStatusEnum.Ok)
			{
				throw new Exception($"Error call xml interface method GetRefData reference [{nameof(Rk7ReferenceEnum.ClassificatorGroups)}] with param [{filter}], message [{result.ErrorText}]");
			}

			return result.Rk7Reference;
		}
	}
}
