/*
 * Static helpers that build cmd Process objects for restarting a service, force-killing a process
 * by id and starting a program, and that read facts about the current process, including its
 * Windows service name through WMI. The builders only fill StartInfo and never start the process;
 * the caller must call Start.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Reflection;

namespace Agents.Valvatix.Module.Helpers
{
    public static class SystemProcessHelper
    {
        public static Process ConfiguringServiceProcess(string serviceName)
        {
            // cmd's & runs net start after net stop whether or not the stop succeeded.
            return new Process
            {
                StartInfo = {FileName = "cmd", Arguments = $@"/C net stop ""{serviceName}"" & net start ""{serviceName}"""}
            };
        }

        public static Process CreateKillProcessCmdCommand(int currentProcessId) =>
            new Process
            {
                StartInfo = {FileName = "cmd", Arguments = $@"/C taskkill /f /pid ""{currentProcessId}"" >null "}
            };

        public static Process CreateStartProcessCmdCommand(
            string processName, string assemblyLocation) =>
            new Process
            {
                StartInfo = {FileName = "cmd", Arguments = $@"/C start ""{processName}"" ""{assemblyLocation}"" "}
            };

        public static int GetCurrentProcessId() => Process.GetCurrentProcess().Id;

        public static string GetProcessName() => Process.GetCurrentProcess().ProcessName;

        /// <summary>
        /// Null when there is no managed entry assembly.
        /// </summary>
        public static string GetCurrentAssemblyLocation() => Assembly.GetEntryAssembly()?.Location;

        public static string GetServiceName()
        {
            // First throws InvalidOperationException when no service has this process id, that is,
            // when the process is not running as a service; a null Name throws
            // ApplicationException instead.
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Service where ProcessId = " + GetCurrentProcessId());
            var myObject = searcher.Get().Cast<ManagementBaseObject>().First();
            var name = (string) myObject["Name"];
            if (name == null)
            {
                throw new ApplicationException("Error with restarting: Cant find service name");
            }
            return name;
        }
    }
}
