using System;
using System.IO;
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Client;
using Module.Pos.Auth.Credentials.Default;
using StandIns;

namespace VelmerixAgent.Tests.Core
{
    /// <summary>The stand-in backend with the core's clients joined to it as AppVelmerixBuilder joins them.</summary>
    public sealed class CoreBackend : IDisposable
    {
        public const string PosApiV2SubPath = "api/pos/v2";

        public BackendStandIn Server { get; }
        public SessionKeyHolderOptions Options { get; }
        public HttpClientSetup Setup { get; }
        public PosHttpClient PosV2Http { get; }
        public PosApiClient PosV2 { get; }

        public CoreBackend()
        {
            Server = new BackendStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"));
            Server.Start(0);
            var credentials = CredentialsLocator.VariableCredentials(() => DefaultPosCredentials.CreateFromRawPassword("1234", "4321"));
            Options = new SessionKeyHolderOptions(Server.BaseUri, credentials, true, TimeSpan.FromSeconds(10));
            Setup = new HttpClientSetup(new RequestHeaders(), TimeSpan.FromSeconds(10));
            PosV2Http = PosHttpClient.Create(SessionKeyHolder.CreateFor.PosApiV2(Options), Server.BaseUri, Setup, true, "posV2");
            PosV2 = new PosApiClient(PosV2Http, PosApiV2SubPath);
        }

        public void Dispose() => Server.Dispose();
    }
}
