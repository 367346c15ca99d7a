using System;

namespace Agents.Valvatix.Module.Helpers
{
    public static class CheckApplicationTypeHelper
    {

        public static ApplicationType GetApplicationType()
        {
            // A non-interactive process, such as a Windows service, reports UserInteractive as
            // false.
            return Environment.UserInteractive ? ApplicationType.Console : ApplicationType.Service;
        }
    }
}
