// Starts the stand-in servers on 127.0.0.1:
//   mono StandIns.exe [--rkeeper PORT] [--backend PORT] [--valvatix PORT] [--data DIR] [--valvatix-command NAME[=ARGS]]...
// Each runs until the process is stopped (Ctrl+C).
namespace StandIns
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    public static class Program
    {
        public static void Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i].TrimStart('-')] = args[i + 1];
            }

            int Port(string name, int byDefault) => options.TryGetValue(name, out var value) ? int.Parse(value) : byDefault;
            var data = options.TryGetValue("data", out var dir) ? dir : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

            var servers = StartAll(data, Port("rkeeper", 8086), Port("backend", 8087), Port("valvatix", 8088));
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            servers.ForEach(s => s.Dispose());
        }

        public static List<HttpStandIn> StartAll(string dataDirectory, int rkeeperPort, int backendPort, int valvatixPort)
        {
            var servers = new List<HttpStandIn>
            {
                new RKeeperStandIn(dataDirectory).Start(rkeeperPort),
                new BackendStandIn(dataDirectory).Start(backendPort),
                new ValvatixStandIn(dataDirectory).Start(valvatixPort),
            };
            foreach (var server in servers)
            {
                Console.WriteLine($"{server.GetType().Name} listening on {server.BaseUri}");
            }

            return servers;
        }
    }
}
