using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Module.Pos.HttpClient;
using Newtonsoft.Json;

namespace Agents.Valvatix.Module.Api
{
    /// <summary>
    /// Sent as camel-case strings, e.g. NotFound goes out as "notFound". Renaming a member changes
    /// the wire value.
    /// </summary>
    public enum CommandState
    {
        NotFound,
        Finished,
        Canceled,
        Faulted,
        Running,
        Pending,
        Scheduled
    }

    /// <summary>
    /// Every path is relative under /api/valvatix/v1/; e.g. Check() requests
    /// /api/valvatix/v1/Commands. Every call blocks until the response arrives.
    /// </summary>
    public class ValvaTixApi : IValvaTixApi
    {
        public ValvaTixApi(PosHttpClient client)
        {
            this.client = client;
        }

        public Command[] SendCommandStatuses(params CommandStatus[] statuses)
        {
            return SendJsonPost("Commands", new CommandStatuses(statuses));
        }
        public Command[] SendClientInfo(AgentInfo info)
        {
            return SendJsonPost("Client", info);
        }
        public Command[] GetAllListOfAllFileChunks(List<CompleteFileInformation> completeFileInformation)
        {
            return SendJsonPost("File/PortionsDiff", completeFileInformation);
        }
        public Command[] InstallFileOperation(string message)
        {
            // The message is serialized as a JSON string literal, so the body is quoted and
            // escaped, not raw text.
            return SendJsonPost("File/Install", message);
        }

        public Command[] SetSourceList(LogSourcesList sourceList)
        {
            return SendJsonPost("LogSources", sourceList);
        }

        public Command[] SetLogList(LogListCommandResults logListCommandResults)
        {
            return SendJsonPost("Log", logListCommandResults);
        }

        public Command[] Check()
        {
            var request = CreateRequest(HttpMethod.Get, "Commands");
            return Send(request);
        }

        public IncomingFileEntity DownloadFilePortion(UploadFileArguments uploadFileArguments)
        {
            var request = CreateJsonPost("File/GetFilePortion", uploadFileArguments);
            return Send<IncomingFileEntity>(request);
        }

        public Command[] UploadPart(UploadPartArgs args)
        {
            // Portion metadata travels in the path segments, and the bytes go as the raw body.
            var request = CreateRequest(HttpMethod.Post, $"Log/{args.SourceId}/{args.LogName}/{args.PartsSent}/{args.TotalPortionsCount}/{args.CommandId}");
            request.Content = new ByteArrayContent(args.Portion);
            return Send(request);
        }

        private Command[] SendJsonPost(string subQuery, object content)
        {
            var request = CreateJsonPost(subQuery, content);
            return Send(request);
        }

        private Command[] Send(HttpRequestMessage request)
        {
            return Send<Command[]>(request);
        }
        private T Send<T>(HttpRequestMessage request)
        {
            // Blocks the calling thread on the async send.
            var response = client.SendAsync(request).GetAwaiter().GetResult();

            // The body is read before the status check so a failure message can include it.
            var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            // Any non-success status throws ValvaTixHttpException with the status code, reason and
            // body; nothing is deserialized.
            if (!response.IsSuccessStatusCode)
            {
                throw new ValvaTixHttpException(
                    response.StatusCode,
                    $"HttpCode: {response.StatusCode}, ReasonPhrase: {response.ReasonPhrase}, Content: {text}");
            }

            return JsonHelper.Deserialize<T>(text);
        }

        /// <summary>
        /// The body is UTF-8 "application/json", built with the same settings used to read
        /// responses.
        /// </summary>
        private static HttpRequestMessage CreateJsonPost(string subQuery, object content)
        {
            var request = CreateRequest(HttpMethod.Post, subQuery);

            request.Content = new JsonContent(content);
            return request;
        }

        private static HttpRequestMessage CreateRequest(HttpMethod httpMethod, string subQuery)
        {
            return new HttpRequestMessage(httpMethod, GetFullRelativeUri(subQuery));
        }

        private static string GetFullRelativeUri(string uri)
        {
            return $"/api/valvatix/v1/{uri}";
        }

        private class JsonContent : StringContent
        {
            public JsonContent(object content)
                : base(JsonHelper.Serialize(content), Encoding.UTF8, "application/json")
            {
            }
        }
        /// <summary>
        /// Serialize and Deserialize share one settings object, so requests and responses follow
        /// the same rules.
        /// </summary>
        private static class JsonHelper
        {
            public static string Serialize(object value)
            {
                using (var sw = new StringWriter())
                {
                    using (var writer = new JsonTextWriter(sw))
                    {
                        JsonSerializer.Create(SerializerSettings).Serialize(writer, value);
                        return sw.ToString();
                    }
                }
            }

            public static T Deserialize<T>(string value)
            {
                using (var strReader = new StringReader(value))
                {
                    using (var reader = new JsonTextReader(strReader))
                    {
                        return JsonSerializer.Create(SerializerSettings).Deserialize<T>(reader);
                    }
                }
            }

            /// <summary>
            /// Nulls are omitted and enums are written as camel-case strings. Dates are ISO with up
            /// to seven fraction digits; the F specifiers drop trailing zeros, so whole seconds
            /// print no fraction.
            /// </summary>
            private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateFormatString = "yyyy-MM-ddTHH:mm:ss.FFFFFFFK",
                NullValueHandling = NullValueHandling.Ignore,
                Converters = new List<JsonConverter>
                {
                    new Newtonsoft.Json.Converters.StringEnumConverter
                    {
                        NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy()
                    }
                }
            };
        }

        private readonly PosHttpClient client;
    }
}
