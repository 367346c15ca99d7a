/*
 * Sends commands to an RK7 XML interface and turns the XML replies into typed objects. CallAsync
 * serializes the request's query packet to XML and picks the transport by command type. Save-order
 * and pay-order commands go over TCP to TcpConnectionInfo. Every other command is POSTed over HTTP
 * to HttpConnectionInfo. The reply text is deserialized into TResult. When a logger is given, both
 * paths write one log entry per exchange, holding the request, the response or exception message,
 * and the duration.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Module.Rk7XmlInterface.Client
{
    /// <summary>
    /// Each instance is bound to the one HTTP base address and TCP endpoint in its configuration,
    /// which are read once in the constructor; dispose it to release the HTTP client and handler.
    /// </summary>
    public class Rk7XmlInterfaceClient : IDisposable
    {
        private readonly HttpClientHandler httpClientHandler;
        private readonly HttpClient httpClient;
        private readonly Rk7XmlInterfaceClientConfiguration config;
        private readonly Action<string> logger;

        public Rk7XmlInterfaceClient(Rk7XmlInterfaceClientConfiguration config, Action<string> logger = null)
        {
            this.config = config ?? throw new ArgumentNullException(nameof(config));

            // инициализируем заранее, т.к. один экземпляр клиента должен работать с одним сервером
            httpClientHandler = new HttpClientHandler();

            // The logging wrapper is added only when a logger is supplied; without one, requests
            // go straight to the plain handler.
            HttpMessageHandler httpMessageHandler = logger == null ? httpClientHandler : new LoggingHandler(logger, httpClientHandler);
            // TimeOut is taken as whole seconds, so TimeOut = 30 gives a 30-second timeout;
            // HttpClient rejects a zero or negative value with ArgumentOutOfRangeException.
            httpClient = new HttpClient(httpMessageHandler)
            {
                BaseAddress = new Uri(this.config.HttpConnectionInfo.ToString()),
                Timeout = new TimeSpan(0, 0, this.config.HttpConnectionInfo.TimeOut)
            };

            if (this.config.BasicAuth != null)
            {
                // Credentials are joined as "user:password" in ASCII and Base64-encoded, so user
                // "a" and password "b" give the header "Basic YTpi"; non-ASCII characters become
                // '?'.
                byte[] byteArray = Encoding.ASCII.GetBytes(this.config.BasicAuth.Username + ":" + this.config.BasicAuth.Password);
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
            }

            // Every request carries "Connection: close", so connections are not kept open between
            // calls.
            httpClient.DefaultRequestHeaders.ConnectionClose = true;
            this.logger = logger;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null request; the transport is chosen from the
        /// runtime type of RequestQueryPacket.Rk7Cmd.
        /// </summary>
        public async Task<TResult> CallAsync<TResult>(Rk7XmlInterfaceRequest request) where TResult : class, new()
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            var content = request.RequestQueryPacket.SerializeToXml();

            // "is" also matches subclasses of these two command types, so they go over TCP as
            // well.
            var isTcp =
                request.RequestQueryPacket.Rk7Cmd is Dto.Request.Rk7CmdSaveOrder ||
                request.RequestQueryPacket.Rk7Cmd is Dto.Request.Rk7CmdPayOrder;

            string result;
            if(!isTcp)
                result = await this.GetDataHttp(request, content);
            else
                result = GetDataTcp(content);

            // A reply that cannot be parsed as TResult surfaces as InvalidOperationException from
            // DeserializeXmlTo.
            return result.DeserializeXmlTo<TResult>();
        }

        public void Dispose()
        {
            this.httpClient.Dispose();
            this.httpClientHandler.Dispose();
        }

        private async Task<string> GetDataHttp(Rk7XmlInterfaceRequest request, string content)
        {
            var getDataUrl =
                new Uri(
                    httpClient.BaseAddress,
                    request.Path
                    + request.PathParams
                    + request.QueryParams
                    + request.MatrixParams);

            using (StringContent stringPayload = new StringContent(content))
            {
                // Besides the Authorization header, the credentials are also sent as two custom
                // headers on the body.
                if (config.BasicAuth != null)
                {
                    stringPayload.Headers.Add("http-username", config.BasicAuth.Username);
                    stringPayload.Headers.Add("http-password", config.BasicAuth.Password);
                }

                using (var response = await httpClient.PostAsync(getDataUrl, stringPayload))
                {
                    if (response?.Content == null)
                    {
                        throw new NullReferenceException("Empty response content");
                    }

                    // The status code is not checked, so a body from an error response is also
                    // returned for deserialization.
                    return await response.Content.ReadAsStringAsync();
                }
            }
        }

        /// <summary>
        /// Both branches send the same payload; the logging branch only adds the log entry around
        /// CallTcp.
        /// </summary>
        private string GetDataTcp(string content)
        {
            return
                logger != null
                    ? CallTcpWithLogging(content)
                    : CallTcp(content);
        }

        private string CallTcpWithLogging(string content)
        {
            StringBuilder message = new StringBuilder();
            message.AppendLine("----- Rkeeper tcp request -----");

            message.AppendLine("Request:");
            message.AppendLine($"tcp://{config.TcpConnectionInfo.Host}:{config.TcpConnectionInfo.Port}");

            if (content != null)
            {
                message.AppendLine(content);
            }

            message.AppendLine();

            // Timing starts after the request text is assembled, so the duration covers only the
            // TCP call.
            var sp = Stopwatch.StartNew();
            try
            {
                var response = CallTcp(content);

                message.AppendLine("Response:");
                message.AppendLine(response);
                message.AppendLine();

                return response;
            }
            catch (Exception e)
            {
                message.AppendLine("Exception:");
                message.AppendLine(e.Message);
                // The failure is logged in the finally block and then rethrown unchanged with its
                // stack trace.
                throw;
            }
            finally
            {
                message.AppendLine("Duration:");
                message.AppendLine($"{sp.ElapsedMilliseconds} ms");

                logger(message.ToString());
            }
        }

        private string CallTcp(string content)
        {
            return XITransport.Wrapper.XiTransportWrapper.CallRk7XmlInterface(config.TcpConnectionInfo.Host, config.TcpConnectionInfo.Port, content);
        }

        private class LoggingHandler : DelegatingHandler
        {
            /// <summary>
            /// Multiline lets ^ match at the start of every header line; group 1 keeps the name and
            /// colon, so "Authorization: Basic YTpi" is logged as "Authorization: ***".
            /// </summary>
            private static readonly Regex SecretHeaderRegex = new Regex(
                @"^(\s*(?:Authorization|http-password)\s*:\s*)[^\r\n]*",
                RegexOptions.IgnoreCase | RegexOptions.Multiline);

            private readonly Action<string> logger;

            public LoggingHandler(Action<string> logger, HttpMessageHandler innerHandler)
                : base(innerHandler)
            {
                this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var message = new StringBuilder();
                message.AppendLine("----- Rkeeper http request -----");

                message.AppendLine("Request:");
                message.AppendLine(MaskSecrets(request.ToString()));
                if (request.Content != null)
                {
                    // The request body is read into the log before sending; StringContent keeps
                    // its text, so it can still be sent afterwards.
                    message.AppendLine(await request.Content.ReadAsStringAsync());
                }

                message.AppendLine();

                var sp = Stopwatch.StartNew();
                try
                {
                    var response = await base.SendAsync(request, cancellationToken);
                    message.AppendLine("Response:");
                    message.AppendLine(response.ToString());

                    if (response.Content != null)
                    {
                        // Reading the body here buffers it, so GetDataHttp can still read the same
                        // content afterwards.
                        message.AppendLine(await response.Content.ReadAsStringAsync());
                    }

                    message.AppendLine();
                    return response;
                }
                catch (Exception e)
                {
                    message.AppendLine("Exception:");
                    message.AppendLine(e.Message);
                    throw;
                }
                finally
                {
                    // Runs on success and on failure, so each call produces exactly one log entry.
                    message.AppendLine("Duration:");
                    message.AppendLine($"{sp.ElapsedMilliseconds} ms");

                    this.logger(message.ToString());
                }
            }

            private static string MaskSecrets(string text)
            {
                return text == null ? null : SecretHeaderRegex.Replace(text, "$1***");
            }
        }
    }
}
