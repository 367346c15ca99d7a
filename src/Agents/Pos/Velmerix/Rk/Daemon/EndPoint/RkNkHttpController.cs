/*
 * Implements the RkNkHttp contract as a single, concurrent service instance that holds a
 * FarCardsFacade. Both operations throw NotSupportedException without reading the facade, so a
 * call to either path fails instead of returning an RkRpcResponse.
 */
using System;
using System.ServiceModel;
using Agents.Pos.Velmerix.Rk.Bll;
using Agents.Pos.Velmerix.Rk.Dto.RkNkHttp;
using JetBrains.Annotations;

namespace Agents.Pos.Velmerix.Rk.Daemon.EndPoint
{
    [ServiceBehavior(Name = "RkNkHttp", InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class RkNkHttpController : IRkNkHttp
    {
        [NotNull] private FarCardsFacade FcFacade { get; }

        public RkNkHttpController([NotNull] FarCardsFacade fcFacade)
        {
            FcFacade = fcFacade;
        }

        RkRpcResponse IRkNkHttp.pdsGetMaxProtocol(RkRpcRequest param)
        {
            throw new NotSupportedException();
        }

        RkRpcResponse IRkNkHttp.pdsAnyOperation(RkRpcRequest param)
        {
            throw new NotSupportedException();
        }
    }
}
