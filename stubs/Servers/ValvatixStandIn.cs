// Stand-in for the Valvatix management server (a server that sends commands to remote agents), written from
// ValvaTixApi and HttpAuthenticator (what they send and what they parse):
//   POST /api/pos/auth                      credentials JSON + headers Service, ValidationSchema -> session key as text; 403 on wrong ones
//   GET  /api/valvatix/v1/Commands          -> the queued commands
//   POST /api/valvatix/v1/Commands          {"Statuses":[{CommandId, State, AdditionalInfo}]}
//   POST /api/valvatix/v1/Client | LogSources | Log          the agent's info, log sources, log list
//   POST /api/valvatix/v1/Log/{sourceId}/{logName}/{partsSent}/{totalPortionsCount}/{commandId}   a portion of a log (raw bytes)
//   POST /api/valvatix/v1/File/PortionsDiff | File/GetFilePortion | File/Install                  auto-update
// Every answer that carries commands hands out the queued ones (header Session must hold a key issued for Service "valvatix").
// Auto-update is driven from the answers: a RequestAllFileChunkList command whose arguments are a JSON array of file ids is
// expanded into the files' chunk lists (the files built from the data file, split into portions); PortionsDiff answers with one
// GetPartOfFile per bad chunk, or InstallFile when nothing differs; once all parts of a file are finished, the chunk list is
// requested again.
// Data file Data/valvatix.json: credentials accepted, portion size, files offered for update (zip entries), commands queued at
// start. Command line: --valvatix-command NAME[=ARGUMENTS] (repeatable) queues more.
namespace StandIns
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class ValvatixStandIn : HttpStandIn
    {
        private const string ApiPrefix = "/api/valvatix/v1/";
        private const string ServiceName = "valvatix";

        private readonly object sync = new object();
        private readonly JArray credentials;
        private readonly int portionSize;
        private readonly Dictionary<string, OfferedFile> files = new Dictionary<string, OfferedFile>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly List<JObject> queue = new List<JObject>();
        private readonly Dictionary<Guid, string> issued = new Dictionary<Guid, string>();
        private readonly Dictionary<Guid, List<string>> statuses = new Dictionary<Guid, List<string>>();
        private readonly Dictionary<Guid, string> partOfFile = new Dictionary<Guid, string>();
        private readonly Dictionary<string, Upload> uploads = new Dictionary<string, Upload>();

        private readonly List<JObject> clientInfos = new List<JObject>();
        private readonly List<JObject> logSourceLists = new List<JObject>();
        private readonly List<JObject> logLists = new List<JObject>();
        private readonly List<JArray> portionsDiffs = new List<JArray>();
        private readonly List<string> installMessages = new List<string>();

        /// <summary>What the agent reported (POST Client, LogSources, Log, File/PortionsDiff, File/Install), oldest first.</summary>
        public JObject[] ClientInfos => Snapshot(clientInfos);

        public JObject[] LogSourceLists => Snapshot(logSourceLists);

        public JObject[] LogLists => Snapshot(logLists);

        public JArray[] PortionsDiffs => Snapshot(portionsDiffs);

        public string[] InstallMessages => Snapshot(installMessages);

        /// <summary>Session keys issued.</summary>
        public int AuthCount { get; private set; }

        public ValvatixStandIn(string dataDirectory)
        {
            var data = JObject.Parse(File.ReadAllText(Path.Combine(dataDirectory, "valvatix.json")));
            credentials = (JArray)data["credentials"] ?? new JArray();
            portionSize = (int?)data["portionSize"] ?? 1024;
            foreach (JObject file in (JArray)data["files"] ?? new JArray())
            {
                var offered = new OfferedFile(file);
                files[offered.Id] = offered;
            }

            foreach (JObject command in (JArray)data["commands"] ?? new JArray())
            {
                var arguments = command["arguments"];
                Enqueue((string)command["name"], arguments == null || arguments.Type == JTokenType.Null ? null
                    : arguments.Type == JTokenType.String ? (string)arguments : arguments.ToString(Formatting.None));
            }

            var args = Environment.GetCommandLineArgs();
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--valvatix-command")
                {
                    var split = args[++i].Split(new[] { '=' }, 2);
                    Enqueue(split[0], split.Length > 1 ? split[1] : null);
                }
            }
        }

        /// <summary>Queues a command to hand out; returns its id.</summary>
        public Guid Enqueue(string name, string arguments = null)
        {
            if (string.Equals(name, "RequestAllFileChunkList", StringComparison.OrdinalIgnoreCase) && arguments != null
                && arguments.TrimStart().StartsWith("[") && JArray.Parse(arguments).All(t => t.Type == JTokenType.String))
            {
                arguments = new JArray(JArray.Parse(arguments).Select(t => ChunkList(Offered((string)t)))).ToString(Formatting.None);
            }

            var id = Guid.NewGuid();
            lock (sync)
            {
                queue.Add(new JObject { ["Id"] = id, ["Name"] = name, ["Arguments"] = arguments });
                issued[id] = name;
            }

            return id;
        }

        /// <summary>States reported for a command, in order (scheduled, running, finished, ...), each "state" or "state: info".</summary>
        public string[] StatesOf(Guid commandId)
        {
            lock (sync)
            {
                return statuses.TryGetValue(commandId, out var list) ? list.ToArray() : new string[0];
            }
        }

        /// <summary>Last state reported for a command ("finished", "faulted", ...), or null.</summary>
        public string LastState(Guid commandId) => StatesOf(commandId).LastOrDefault()?.Split(':')[0];

        /// <summary>Ids of the commands handed out under this name.</summary>
        public Guid[] Issued(string name)
        {
            lock (sync)
            {
                return issued.Where(p => string.Equals(p.Value, name, StringComparison.OrdinalIgnoreCase)).Select(p => p.Key).ToArray();
            }
        }

        /// <summary>A log uploaded whole (all its portions), or null.</summary>
        public byte[] Uploaded(string sourceId, string logName)
        {
            lock (sync)
            {
                return uploads.TryGetValue(sourceId + "/" + logName, out var upload) ? upload.Whole() : null;
            }
        }

        /// <summary>How many portions of a log arrived (counting repeats once).</summary>
        public int UploadedPortions(string sourceId, string logName)
        {
            lock (sync)
            {
                return uploads.TryGetValue(sourceId + "/" + logName, out var upload) ? upload.Parts.Count : 0;
            }
        }

        /// <summary>The bytes of a file offered for update, as the stand-in serves them.</summary>
        public byte[] FileContent(string fileVersionId) => Offered(fileVersionId).Content;

        /// <summary>Waits until the condition holds or the timeout passes; returns the condition.</summary>
        public bool WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            while (!condition() && DateTime.UtcNow < until)
            {
                Thread.Sleep(50);
            }

            return condition();
        }

        protected override void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST" && path.TrimEnd('/').Equals("/api/pos/auth", StringComparison.OrdinalIgnoreCase))
            {
                Auth(context);
                return;
            }

            if (!path.StartsWith(ApiPrefix, StringComparison.OrdinalIgnoreCase))
            {
                Reply(context, 404, "text/plain", "No route " + path);
                return;
            }

            string service = null;
            var session = request.Headers["Session"];
            lock (sync)
            {
                if (session != null)
                {
                    sessions.TryGetValue(session, out service);
                }
            }

            if (service != ServiceName)
            {
                Reply(context, 403, "text/plain", "Session key is missing or not issued for " + ServiceName);
                return;
            }

            var route = path.Substring(ApiPrefix.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            var name = route[0].ToLowerInvariant() + (route.Length > 1 && route[0].Equals("File", StringComparison.OrdinalIgnoreCase) ? "/" + route[1].ToLowerInvariant() : "");
            if (request.HttpMethod == "GET" && name == "commands")
            {
                ReplyCommands(context);
                return;
            }

            if (request.HttpMethod != "POST")
            {
                Reply(context, 405, "text/plain", request.HttpMethod + " " + path);
                return;
            }

            if (name == "log" && route.Length == 6)
            {
                UploadPart(context, route);
                return;
            }

            var body = ReadBody(request);
            lock (sync)
            {
                switch (name)
                {
                    case "commands":
                        Statuses(JObject.Parse(body));
                        break;
                    case "client":
                        clientInfos.Add(JObject.Parse(body));
                        break;
                    case "logsources":
                        logSourceLists.Add(JObject.Parse(body));
                        break;
                    case "log":
                        logLists.Add(JObject.Parse(body));
                        break;
                    case "file/portionsdiff":
                        PortionsDiff(JArray.Parse(body));
                        break;
                    case "file/install":
                        installMessages.Add(JToken.Parse(body).ToString());
                        break;
                    case "file/getfileportion":
                        FilePortion(context, JObject.Parse(body));
                        return;
                    default:
                        Reply(context, 404, "text/plain", "No route " + path);
                        return;
                }
            }

            ReplyCommands(context);
        }

        private void Auth(HttpListenerContext context)
        {
            var service = context.Request.Headers["Service"];
            var schema = context.Request.Headers["ValidationSchema"];
            var body = JObject.Parse(ReadBody(context.Request));
            var accepted = !string.IsNullOrEmpty(service) && credentials.OfType<JObject>().Any(c => Matches(c, schema, body));
            if (!accepted)
            {
                Reply(context, 403, "text/plain", "Wrong credentials");
                return;
            }

            var key = Guid.NewGuid().ToString("N");
            lock (sync)
            {
                sessions[key] = service;
                AuthCount++;
            }

            Reply(context, 200, "text/plain", key);
        }

        // An entry matches when its schema is the ValidationSchema and its identity and secret are the posted ones;
        // for the Default schema the entry may hold the raw "pin" instead, the agent sends its SHA-256 (hex).
        private static bool Matches(JObject entry, string schema, JObject body)
        {
            if (!string.Equals((string)entry["schema"], schema, StringComparison.Ordinal)
                || (string)entry["identity"] != (string)body["identity"])
            {
                return false;
            }

            var secret = (string)entry["secret"];
            if (secret == null && entry["pin"] != null)
            {
                using (var sha = SHA256.Create())
                {
                    secret = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes((string)entry["pin"])).Select(b => b.ToString("x2")));
                }
            }

            return secret != null && secret == (string)body["secret"];
        }

        private void Statuses(JObject body)
        {
            foreach (JObject status in (JArray)Prop(body, "Statuses") ?? new JArray())
            {
                var id = (Guid)Prop(status, "CommandId");
                var state = (string)Prop(status, "State");
                if (!statuses.TryGetValue(id, out var list))
                {
                    statuses[id] = list = new List<string>();
                }

                var info = (string)Prop(status, "AdditionalInfo");
                list.Add(string.IsNullOrEmpty(info) ? state : state + ": " + info);

                // All parts of a file written: ask the agent to compare its chunks again.
                if (string.Equals(state, "finished", StringComparison.OrdinalIgnoreCase) && partOfFile.TryGetValue(id, out var fileId))
                {
                    partOfFile.Remove(id);
                    if (!partOfFile.ContainsValue(fileId))
                    {
                        EnqueueLocked("RequestAllFileChunkList", new JArray(ChunkList(Offered(fileId))).ToString(Formatting.None));
                    }
                }
            }
        }

        private void PortionsDiff(JArray body)
        {
            portionsDiffs.Add(body);
            foreach (JObject info in body)
            {
                var file = Offered((string)Prop(info, "FileVersionId"));
                var badChunks = (JArray)Prop(info, "FileChunks") ?? new JArray();
                if (badChunks.Count == 0)
                {
                    EnqueueLocked("InstallFile", new JObject
                    {
                        ["FileName"] = file.Id,
                        ["FileExtension"] = file.Extension,
                        ["SoftwareType"] = file.SoftwareType,
                        ["FileHash"] = Hash(file.Content),
                    }.ToString(Formatting.None));
                    continue;
                }

                foreach (JObject chunk in badChunks)
                {
                    var id = EnqueueLocked("GetPartOfFile", new JObject
                    {
                        ["FileVersionId"] = file.Id,
                        ["SoftwareType"] = file.SoftwareType,
                        ["FilePortionStart"] = Prop(chunk, "FilePortionStart"),
                        ["FilePortionEnd"] = Prop(chunk, "FilePortionEnd"),
                    }.ToString(Formatting.None));
                    partOfFile[id] = file.Id;
                }
            }
        }

        private void FilePortion(HttpListenerContext context, JObject body)
        {
            var file = Offered((string)Prop(body, "FileVersionId"));
            var start = (int)Prop(body, "FilePortionStart");
            var end = (int)Prop(body, "FilePortionEnd");
            if (start < 0 || end < start || end > file.Content.Length)
            {
                Reply(context, 400, "text/plain", $"Portion {start}..{end} is outside {file.Id} ({file.Content.Length} bytes)");
                return;
            }

            var portion = file.Content.Skip(start).Take(end - start).ToArray();
            Reply(context, 200, "application/json", new JObject
            {
                ["FileVersionId"] = file.Id,
                ["PortionHash"] = Hash(portion),
                ["FileData"] = Convert.ToBase64String(portion),
                ["FilePortionStart"] = start,
                ["FilePortionEnd"] = end,
            }.ToString(Formatting.None));
        }

        private void UploadPart(HttpListenerContext context, string[] route)
        {
            var bytes = new MemoryStream();
            context.Request.InputStream.CopyTo(bytes);
            lock (sync)
            {
                var key = route[1] + "/" + route[2];
                if (!uploads.TryGetValue(key, out var upload))
                {
                    uploads[key] = upload = new Upload();
                }

                upload.Total = int.Parse(route[4]);
                upload.Parts[int.Parse(route[3])] = bytes.ToArray();
            }

            ReplyCommands(context);
        }

        private void ReplyCommands(HttpListenerContext context)
        {
            JArray handedOut;
            lock (sync)
            {
                handedOut = new JArray(queue);
                queue.Clear();
            }

            Reply(context, 200, "application/json", handedOut.ToString(Formatting.None));
        }

        private Guid EnqueueLocked(string name, string arguments)
        {
            var id = Guid.NewGuid();
            queue.Add(new JObject { ["Id"] = id, ["Name"] = name, ["Arguments"] = arguments });
            issued[id] = name;
            return id;
        }

        private JObject ChunkList(OfferedFile file)
        {
            var chunks = new JArray();
            for (var start = 0; start < file.Content.Length; start += portionSize)
            {
                var end = Math.Min(start + portionSize, file.Content.Length);
                chunks.Add(new JObject
                {
                    ["FilePortionStart"] = start,
                    ["FilePortionEnd"] = end,
                    ["PortionHash"] = Hash(file.Content.Skip(start).Take(end - start).ToArray()),
                });
            }

            return new JObject
            {
                ["FileVersionId"] = file.Id,
                ["FileVersionTotalSumm"] = file.Content.Length,
                ["PortionHash"] = Hash(file.Content),
                ["SoftwareType"] = file.SoftwareType,
                ["VersionString"] = file.Version,
                ["FileExtension"] = file.Extension,
                ["FileChunks"] = chunks,
            };
        }

        private OfferedFile Offered(string fileVersionId)
        {
            if (fileVersionId == null || !files.TryGetValue(fileVersionId, out var file))
            {
                throw new ArgumentException("No file offered as " + fileVersionId);
            }

            return file;
        }

        private T[] Snapshot<T>(List<T> list)
        {
            lock (sync)
            {
                return list.ToArray();
            }
        }

        private static JToken Prop(JObject value, string name) =>
            value.GetValue(name, StringComparison.OrdinalIgnoreCase);

        private static string Hash(byte[] bytes)
        {
            using (var sha1 = SHA1.Create())
            {
                return Convert.ToBase64String(sha1.ComputeHash(bytes));
            }
        }

        private sealed class Upload
        {
            public int Total { get; set; }

            public SortedDictionary<int, byte[]> Parts { get; } = new SortedDictionary<int, byte[]>();

            public byte[] Whole() => Parts.Count == Total && Enumerable.Range(0, Total).All(Parts.ContainsKey)
                ? Parts.Values.SelectMany(p => p).ToArray()
                : null;
        }

        // A file offered for update: a zip built from the entries of the data file, in their order.
        private sealed class OfferedFile
        {
            public OfferedFile(JObject data)
            {
                Id = (string)data["fileVersionId"];
                SoftwareType = (string)data["softwareType"];
                Version = (string)data["versionString"];
                Extension = (string)data["fileExtension"] ?? "Zip";
                using (var stream = new MemoryStream())
                {
                    using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                    {
                        foreach (var entry in (JObject)data["entries"])
                        {
                            var zipEntry = zip.CreateEntry(entry.Key);
                            zipEntry.LastWriteTime = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
                            using (var writer = new StreamWriter(zipEntry.Open(), new UTF8Encoding(false)))
                            {
                                writer.Write(entry.Value.Type == JTokenType.String ? (string)entry.Value : entry.Value.ToString(Formatting.Indented));
                            }
                        }
                    }

                    Content = stream.ToArray();
                }
            }

            public string Id { get; }

            public string SoftwareType { get; }

            public string Version { get; }

            public string Extension { get; }

            public byte[] Content { get; }
        }
    }
}
