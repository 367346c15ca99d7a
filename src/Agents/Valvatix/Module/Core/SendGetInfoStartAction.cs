/*
 * Startup action that sends the agent's client info, built from the settings and handler library,
 * through the context's API client. Any exception is logged and turned into false, which makes
 * StartupRoutine keep the action and retry it on a later Perform.
 */
using System;
using Agents.Valvatix.Module.Api;
using Agents.Valvatix.Module.Logging;

namespace Agents.Valvatix.Module.Core
{
    public class SendGetInfoStartAction : IDaemonStartAction
    {
        public bool TryPerform(AgentContext context)
        {
            try
            {
                context.Api.SendClientInfo(AgentInfo.Create(context.Settings, context.HandlerLibrary));
                Logger.Current.Info("Startup setInfo message sent");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Current.Error($"Startup setInfo message failed", ex, false);
                return false;
            }
        }
    }
}
