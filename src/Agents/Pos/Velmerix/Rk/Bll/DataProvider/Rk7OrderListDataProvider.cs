/*
 * Fetches the list of orders from the RK7 XML interface and returns them as a sequence of order
 * items. An OrderListFilter supplies the waiter, the table, the only-opened flag and three include
 * flags, and these become a GetOrderList request. The request and the reply are written to the
 * debug log as UTF-8 XML. A reply whose status is not Ok becomes an exception, and every error is
 * logged and rethrown, followed by the end debug line.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Request;
using Module.Rk7XmlInterface.Client.Dto.Response;

namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider
{
    public class Rk7OrderListDataProvider
        : IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter>
    {
        //--------------------------------------------
        private readonly Rk7XmlInterfaceClient rk7Client;
        private readonly NLog.ILogger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A shared preset that asks for the idents, codes and names of opened orders only, while
        /// Waiter and Table are left at their default values.
        /// </summary>
        public static readonly OrderListFilter DefaultFilter = new OrderListFilter
                                                                   {
                                                                       IsNeedIdents = true,
                                                                       IsNeedCodes= true,
                                                                       IsNeedNames = true,
                                                                       IsOnlyOpened= true,
                                                                   };

        //--------------------------------------------
        public Rk7OrderListDataProvider(
            RkeeperXmlInterfaceInfo settings)
        {
            rk7Client = Rk7ClientFactory.Create( settings );
        }

        //--------------------------------------------
		public async Task<IEnumerable<Rk7OrderItem>> GetFilteredDataAsync(OrderListFilter filter)
        {
            logger.Debug("begin query data");

            // Each include flag is sent as the integer of BoolTypeEnum Yes or No. For example,
            // IsNeedCodes set to false sends (int)BoolTypeEnum.No in the codes position.
            try
            {
                // posting query
				Rk7XmlInterfaceRequest request = Rk7XmlInterfaceRequestFactory.GetOrderList(
										filter.Waiter, 
										filter.Table, 
										filter.IsOnlyOpened,
										filter.IsNeedIdents ? (int)BoolTypeEnum.Yes : (int)BoolTypeEnum.No,
										filter.IsNeedCodes ? (int)BoolTypeEnum.Yes : (int)BoolTypeEnum.No,
										filter.IsNeedNames ? (int)BoolTypeEnum.Yes : (int)BoolTypeEnum.No );

                // The XML text is built before Debug is called, so the request and the reply are
                // serialized on every call whatever the log level.
                logger.Debug("request [" + XmlSerializerHelper.Current.SerializeToXml(request.RequestQueryPacket, Encoding.UTF8) + "]");
				var queryResponse = await rk7Client.CallAsync<Rk7QueryResultGetOrderList>(request);
                logger.Debug("response [" + XmlSerializerHelper.Current.SerializeToXml(queryResponse, Encoding.UTF8) + "]");

                // check response
                if (!queryResponse.Status.Equals( Rk7QueryResultStatusEnum.Ok ) )
                    throw new System.Exception(
                        string.Format("Error call xml interface method GetOrderList with param [{0}], message [{1}]",
                                      filter,
                                      queryResponse.ErrorText));

                // The reply's Visits are converted into the returned item sequence by the
                // ToPlaintOrderItemList extension.
                return queryResponse.Visits.ToPlaintOrderItemList();
            }
            catch (System.Exception error)
            {
                logger.Error(error);
                // A bare throw keeps the original stack trace, and the finally block still writes
                // the end debug line.
                throw;
            }
            finally
            {
                logger.Debug("end query data");
            }
        }
    }
}
