/*
 * Fetches a single order from the RK7 XML interface by a string filter, which goes straight into a
 * GetOrder request. The reply counts as valid only when its status equals Ok. Otherwise an
 * exception carrying the filter and the reply's error text is thrown. Exceptions are not logged
 * here but pass to the caller, while begin and end debug lines bracket each call.
 */
using System.Threading.Tasks;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Request;
using Module.Rk7XmlInterface.Client.Dto.Response;

namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider
{
    public class Rk7OrderDataProvider
        : IFilteredDataProvider<Rk7Order, string>
    {
        //--------------------------------------------
        private readonly Rk7XmlInterfaceClient rk7Client;        
        private readonly Rk7XmlInterfaceCredentials rk7Credentials;
        private readonly NLog.ILogger logger = NLog.LogManager.GetCurrentClassLogger();

        //--------------------------------------------
        public Rk7OrderDataProvider(
            RkeeperXmlInterfaceInfo settings)
        {
            rk7Client = Rk7ClientFactory.Create(settings);
        }

        //--------------------------------------------
		public async Task<Rk7Order> GetFilteredDataAsync(string filter)
        {
            logger.Debug("begin query data");

            try
            {
                // posting query
				Rk7XmlInterfaceRequest request = Rk7XmlInterfaceRequestFactory.GetOrder(filter, 0, 0);
				// Because the call is awaited inside the try, a failed call still passes through
				// finally before the exception reaches the caller.
				var queryResponse = await rk7Client.CallAsync<Rk7QueryResultGetOrder>(request);
                
                // check response
                if ( !queryResponse.Status.Equals( Rk7QueryResultStatusEnum.Ok ) )
                    throw new System.Exception("Error call xml interface method GetOrder with param [" + filter + "], message [" + queryResponse.ErrorText + "]");

                return queryResponse.Order;
            }
            finally
            {
                logger.Debug("end query data");
            }
        }
    }
}
