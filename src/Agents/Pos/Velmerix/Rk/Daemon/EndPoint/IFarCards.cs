/*
 * Declares the FarCards service contract: five operations, each an HTTP POST to its own path that
 * takes one bare XML body and returns one XML body. The XmlSerializerFormat attribute makes every
 * message go through XmlSerializer instead of the data contract serializer. FarCardsController
 * implements the contract by delegating each operation to FarCardsFacade.
 */
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using JetBrains.Annotations;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Agents.Pos.Velmerix.Rk.Daemon.EndPoint
{
    [ServiceContract]
    [XmlSerializerFormat]
    public interface IFarCards
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "/getCardInfoEx", Method = "POST",
           RequestFormat = WebMessageFormat.Xml,
           ResponseFormat = WebMessageFormat.Xml,
           BodyStyle = WebMessageBodyStyle.Bare)]
        GetCardInfoExResp GetCardInfoEx([CanBeNull]GetCardInfoExParam param);

        [OperationContract]
        [WebInvoke(UriTemplate = "/getCardImageEx", Method = "POST",
           RequestFormat = WebMessageFormat.Xml,
           ResponseFormat = WebMessageFormat.Xml,
           BodyStyle = WebMessageBodyStyle.Bare)]
        GetCardImageExResp GetCardImageEx([CanBeNull]GetCardImageExParam param);

        [OperationContract]
        [WebInvoke(UriTemplate = "/transactionsEx", Method = "POST",
           RequestFormat = WebMessageFormat.Xml,
           ResponseFormat = WebMessageFormat.Xml,
           BodyStyle = WebMessageBodyStyle.Bare)]
        TransactionsExResp TransactionsEx([CanBeNull] TransactionsExParam param);

        /// <summary>
        /// Only this parameter is marked NotNull; three others are marked CanBeNull, and the
        /// discount operation below has no annotation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/findEMail", Method = "POST",
           RequestFormat = WebMessageFormat.Xml,
           ResponseFormat = WebMessageFormat.Xml,
           BodyStyle = WebMessageBodyStyle.Bare)]
        FindEMailResp FindEMail([NotNull] FindEMailParam param);

        /// <summary>
        /// This operation is bound to /getDiscountLimitInfoL, a path that differs from the method
        /// name, so clients must post to that path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/getDiscountLimitInfoL", Method = "POST",
          RequestFormat = WebMessageFormat.Xml,
          ResponseFormat = WebMessageFormat.Xml,
          BodyStyle = WebMessageBodyStyle.Bare)]
        GetDiscountLevelInfoLResp GetDiscountInfoLevelL(GetDiscountLevelInfoLParam param);

    }
}
