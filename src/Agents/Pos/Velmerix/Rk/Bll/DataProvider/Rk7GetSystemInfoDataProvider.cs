/*
 * Fetches the system information record from the RK7 XML interface, using a client built once from
 * the connection settings. GetDataAsync sends a GetSystemInfo request, treats any non-blank error
 * text in the reply as a failure, and returns the reply's SystemInfo. Every failure is logged and
 * then rethrown to the caller.
 */
using System.Threading.Tasks;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Response;

namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider
{
    public class Rk7GetSystemInfoDataProvider
        : IDataProvider<Rk7SystemInfo>
    {
        //--------------------------------------------
        private readonly Rk7XmlInterfaceClient rk7Client;
        private readonly NLog.ILogger logger = NLog.LogManager.GetCurrentClassLogger();

        //--------------------------------------------
        public Rk7GetSystemInfoDataProvider(
            RkeeperXmlInterfaceInfo settings)
        {
            // The client is created once per provider and reused by every GetDataAsync call.
            rk7Client = Rk7ClientFactory.Create(settings);
        }

        //--------------------------------------------
		public async Task<Rk7SystemInfo> GetDataAsync()
        {
            try
            {
                // posting query
                var queryResponse = await rk7Client.CallAsync<Rk7QueryResultGetSystemInfo>(
					Rk7XmlInterfaceRequestFactory.GetSystemInfo()); 

                // check response
                if(!string.IsNullOrWhiteSpace(queryResponse.ErrorText))
                    throw new System.Exception("Error call xml interface method [GetSystemInfo], message [" + queryResponse.ErrorText + "]");

                return queryResponse.SystemInfo;
            }
            catch (System.Exception error)
            {
                logger.Error(error);
                // A bare throw keeps the original stack trace after the error has been logged.
                throw;
            }
        }
    }
}
