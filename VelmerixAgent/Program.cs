namespace Agents.Pos.Velmerix.Agent
{
    using System;
    using System.Configuration;
    using Mono.Unix;
    using Mono.Unix.Native;

    /// <summary>
    /// Runs the agent as a console program under Mono until SIGINT (Ctrl+C) or SIGTERM, then stops it.
    /// The addresses it serves and reports to are in the program's config (App.config).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var settings = ConfigurationManager.AppSettings;
            using (AgentHost.Start(AppDomain.CurrentDomain.BaseDirectory, settings["FarCardsUri"], settings["ValvatixUri"], settings["ValvatixAuthUri"]))
            {
                UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });
            }
        }
    }
}
