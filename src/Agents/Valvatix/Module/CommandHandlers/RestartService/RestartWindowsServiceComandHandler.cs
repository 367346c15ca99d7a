using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Agents.Valvatix.Module.Helpers;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using System;
using System.Diagnostics;

namespace Agents.Valvatix.Module.CommandHandlers.RestartService
{
    public class RestartWindowsServiceComandHandler : ICommandHandler
    {
        public const string Name = "RestartService";
        public CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = default(string))
        {
            try
            {
                var applicationType = CheckApplicationTypeHelper.GetApplicationType();
                Logger.Current.Info("Started as " + applicationType, true);

                switch (applicationType)
                {
                    case ApplicationType.Console:
                    {
                        RestartWindowsApplication();
                        break;                       
                    }
                    case ApplicationType.Service:
                    {
                        this.RestartService();
                        break;
                    }
                }
                return CommandExecutionResult.CreateDone();
            }
            catch (Exception e)
            {
                return CommandExecutionResult.CreateFailed(e);
            }
        }

        private static void RestartWindowsApplication()
        {
            try
            {
                var processName = SystemProcessHelper.GetProcessName();
                Logger.Current.Info("Process name: "+processName, true);

                var currentAssemblyLocation = SystemProcessHelper.GetCurrentAssemblyLocation();
                Logger.Current.Info("Assembly location "+currentAssemblyLocation, true);

                var currentProcessId = SystemProcessHelper.GetCurrentProcessId();
                Logger.Current.Info($"process id {currentProcessId}", true);

                var cmdStartProcess = SystemProcessHelper.CreateStartProcessCmdCommand(processName, currentAssemblyLocation);
                var cmdKillProcessWhichStartedFirst = SystemProcessHelper.CreateKillProcessCmdCommand(currentProcessId);

                cmdStartProcess.Start();
                cmdKillProcessWhichStartedFirst.Start();                
            }
            catch (Exception e)
            {
                Logger.Current.Error("Error with restarting as windows application: " + e.Message, false);
            }
        }

        private void RestartService()
        {
            try
            {
                var serviceName = SystemProcessHelper.GetServiceName();
                Logger.Current.Info("Service name "+serviceName, true);

                var cmdStartProcess = SystemProcessHelper.ConfiguringServiceProcess(serviceName);
                cmdStartProcess.Start();
            }
            catch (Exception e)
            {
                Logger.Current.Error("Error with restarting as service: " + e.Message, true);
            }
        }
    }    
}
