namespace VelmerixAgent.Tests.Start
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Xml.Linq;
    using Agents.Pos.Velmerix.Agent;
    using Newtonsoft.Json.Linq;
    using StandIns;
    using Xunit;

    public class AgentStartTests
    {
        private static readonly string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void StartedAgentAnswersFarCardsRequests_AndReportsToValvatix()
        {
            var data = Path.Combine(BaseDirectory, "Data");
            var valvatix = new ValvatixStandIn(data);
            using (var rkeeper = new RKeeperStandIn(data).Start(0))
            using (var backend = new BackendStandIn(data).Start(0))
            using (valvatix.Start(0))
            {
                var directory = WriteSettings(rkeeper.Port, backend.BaseUri);
                var farCards = $"http://127.0.0.1:{FreePort()}/farcards";
                using (AgentHost.Start(directory, farCards, valvatix.BaseUri, valvatix.BaseUri))
                {
                    var card = Post(farCards + "/findEMail", "<FindEMailParam><EMail>+79031112233</EMail></FindEMailParam>")
                        .Element("EMailInfo").Element("CardNumber").Value;

                    var info = Post(farCards + "/getCardInfoEx", Example("getCardInfoEx.xml").Replace("CARD", card));

                    Assert.Equal("0", info.Element("Result").Value);
                    Assert.EndsWith("/3f0a6c1e-0002-4c6b-9a57-000000000002", info.Element("CouponList").Element("open_web").Attribute("url").Value);

                    var bill = Post(farCards + "/transactionsEx", Example("transactionsEx-bill.xml"));
                    Assert.Contains(bill.Descendants("DOCUMENTDATA").Elements(), line => line.Value.StartsWith("Промокод: 1234#"));

                    Assert.True(valvatix.WaitFor(() => valvatix.ClientInfos.Length > 0, TimeSpan.FromSeconds(20)), "the Valvatix module reported its info");

                    var fault = Assert.Throws<WebException>(() => Post(farCards + "/rknkhttp/pdsgetmaxprotocol.xml", "<RKRPCREQ/>"));
                    Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)fault.Response).StatusCode);
                }
            }
        }

        private static string WriteSettings(int rkeeperPort, string backendUri)
        {
            var directory = Path.Combine(Path.GetTempPath(), "velmerix-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);

            var velmerix = JObject.Parse(File.ReadAllText(Path.Combine(BaseDirectory, AgentHost.VelmerixSettingsFileName)));
            foreach (var uri in new[] { "AuthUri", "PosApiV2Uri", "OfflineApiUri", "SettingsApiUri" })
            {
                velmerix["ConnectionSettings"][uri] = backendUri;
            }

            File.WriteAllText(Path.Combine(directory, AgentHost.VelmerixSettingsFileName), velmerix.ToString());

            var rk = JObject.Parse(File.ReadAllText(Path.Combine(BaseDirectory, "RkAppSettings.json")));
            foreach (var server in ((JObject)rk["RkeeperXmlInterface"]).Properties())
            {
                server.Value["Port"] = rkeeperPort;
            }

            File.WriteAllText(Path.Combine(directory, "RkAppSettings.json"), rk.ToString());
            return directory;
        }

        private static string Example(string name) => File.ReadAllText(Path.Combine(BaseDirectory, "examples", name));

        private static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static XElement Post(string uri, string xml)
        {
            using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/xml";
                return XElement.Parse(client.UploadString(uri, xml));
            }
        }
    }
}
