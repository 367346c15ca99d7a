/*
 * Exposes the FarCards web operations by forwarding each call, with its parameter unchanged, to
 * one shared FarCardsFacade and returning the facade's result as is. The service behavior keeps a
 * single instance for all requests and allows concurrent calls without a synchronization context,
 * so the facade is used from parallel requests.
 */
using Agents.Pos.Velmerix.Rk.Bll;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using JetBrains.Annotations;
using System;
using System.ServiceModel;

namespace Agents.Pos.Velmerix.Rk.Daemon.EndPoint
{
    [ServiceBehavior(Name = "FarCards", InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class FarCardsController : IFarCards
    {
        /// <summary>
        /// Shared by every request, because the service runs as a single instance; it is set once
        /// in the constructor and never reassigned.
        /// </summary>
        [NotNull] private readonly FarCardsFacade fcFacade;

        public FarCardsController([NotNull] FarCardsFacade fcFacade)
        {
            this.fcFacade = fcFacade;
        }

        FindEMailResp IFarCards.FindEMail(FindEMailParam param)
        {
            return fcFacade.FindEMail(param);
        }

        GetCardImageExResp IFarCards.GetCardImageEx(GetCardImageExParam param)
        {
            return fcFacade.GetCardImageEx(param);
        }

        GetCardInfoExResp IFarCards.GetCardInfoEx(GetCardInfoExParam param)
        {
            return fcFacade.GetCardInfoEx(param);
        }

        GetDiscountLevelInfoLResp IFarCards.GetDiscountInfoLevelL(GetDiscountLevelInfoLParam param)
        {
            return fcFacade.GetDiscountInfoLevelL(param);
        }

        TransactionsExResp IFarCards.TransactionsEx(TransactionsExParam param)
        {
            return fcFacade.TransactionsEx(param);
        }
    }
}
