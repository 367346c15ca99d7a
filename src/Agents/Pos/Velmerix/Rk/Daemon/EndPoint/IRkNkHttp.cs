/*
 * Declares a second XML-over-HTTP contract with two POST operations at .xml paths. Both take a
 * bare RkRpcRequest body and return an RkRpcResponse, and RkNkHttpController implements the
 * contract.
 */
using Agents.Pos.Velmerix.Rk.Dto.RkNkHttp;
using JetBrains.Annotations;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Agents.Pos.Velmerix.Rk.Daemon.EndPoint
{
    [ServiceContract]
    [XmlSerializerFormat]
    public interface IRkNkHttp
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "/pdsgetmaxprotocol.xml", Method = "POST",
           RequestFormat = WebMessageFormat.Xml,
           ResponseFormat = WebMessageFormat.Xml,
           BodyStyle = WebMessageBodyStyle.Bare)]
        RkRpcResponse pdsGetMaxProtocol([CanBeNull]RkRpcRequest param);

        /// <summary>
        /// Both operations share one request and response shape, so only the path tells them apart.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/pdsanyoperation.xml", Method = "POST",
           RequestFormat = WebMessageFormat.Xml,
           ResponseFormat = WebMessageFormat.Xml,
           BodyStyle = WebMessageBodyStyle.Bare)]
        RkRpcResponse pdsAnyOperation([CanBeNull]RkRpcRequest param);
    }
}
