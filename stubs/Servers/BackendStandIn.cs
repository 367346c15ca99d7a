// Stand-in for the cloud loyalty backend that the agent talks to (it can't be had here):
//   POST /api/pos/auth                                   session key for the credentials JSON (SessionKeyHolder, HttpAuthenticator)
//   {posApiV2Path}/batch and {posApiV2Path}/<route>      Pos API v2 (PosApiClient: multipart/mixed batches and direct calls)
//   {posApiV2Path}/ping                                  ping (HttpPingJob, sent without a session)
//   POST /api/pos/settings/v2                            organization settings (SettingsApiClient)
//   GET  /api/pos/sync/guests/v1/epoch/{e}/large|small/{rev}  guest offline sync (GuestSyncApiClient)
// Its guests, credentials, organization settings and loyalty rule come from Data/backend.json; orders, payments, balances,
// notifications and check-in requests live in memory and change only through the requests received (and the few public
// methods of BackendStandIn.State.cs, which stand for what a guest does in the loyalty app). Parts:
//   BackendStandIn.cs         HTTP routing, sessions, auth, settings API, guest sync API, wire helpers
//   BackendStandIn.Batch.cs   the multipart/mixed batch endpoint
//   BackendStandIn.PosApi.cs  the Pos API v2 routes
//   BackendStandIn.State.cs   the data, the loyalty rule, the guest-app methods for tests
namespace StandIns
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public partial class BackendStandIn : HttpStandIn
    {
        private const string AuthPath = "/api/pos/auth";
        private const string SettingsApiPath = "/api/pos/settings/v2";
        private const string GuestSyncPath = "/api/pos/sync/guests/v1";

        private readonly object sync = new object();
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly JArray acceptedCredentials;
        private readonly TimeSpan sessionLifetime;
        private readonly string posApiV2Path;

        public BackendStandIn(string dataDirectory)
        {
            var data = ParseJson(File.ReadAllText(Path.Combine(dataDirectory, "backend.json")));
            acceptedCredentials = (JArray)data["credentials"];
            sessionLifetime = TimeSpan.Parse((string)data["sessionLifetime"] ?? "00:10:00", CultureInfo.InvariantCulture);
            posApiV2Path = "/" + ((string)data["posApiV2Path"] ?? "api/pos/v2").Trim('/');
            LoadState(data);
        }

        /// <summary>While true every request is answered 503, as when the backend is down.</summary>
        public bool Unavailable { get; set; }

        private sealed class Session
        {
            public string Service;
            public DateTime ValidUntil;
        }

        protected override void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            if (Unavailable)
            {
                Answer(context, 503, "text/plain", "Service unavailable");
                return;
            }

            var path = request.Url.AbsolutePath.TrimEnd('/');
            var body = ReadRequestBody(request);
            if (Is(path, AuthPath))
            {
                RequireMethod(context, "POST", () => Authenticate(context, body));
            }
            else if (Is(path, posApiV2Path + "/ping"))
            {
                RequireMethod(context, "GET", () => Answer(context, 200, "text/plain", "pong"));
            }
            else if (Is(path, SettingsApiPath))
            {
                RequireMethod(context, "POST", () => WithSession(context, () => AnswerSettings(context, body)));
            }
            else if (path.StartsWith(GuestSyncPath + "/", StringComparison.OrdinalIgnoreCase))
            {
                RequireMethod(context, "GET", () => WithSession(context, () => AnswerGuestSync(context, path.Substring(GuestSyncPath.Length + 1))));
            }
            else if (path.StartsWith(posApiV2Path + "/", StringComparison.OrdinalIgnoreCase))
            {
                var route = path.Substring(posApiV2Path.Length + 1);
                WithSession(context, () =>
                {
                    if (Is(route, "batch"))
                    {
                        RequireMethod(context, "POST", () => AnswerBatch(context, body));
                    }
                    else
                    {
                        var result = Execute(request.HttpMethod, route, ParseQuery(request.Url.Query), Encoding.UTF8.GetString(body), null);
                        Answer(context, result.Status, "application/json; charset=utf-8", result.Body?.ToString(Formatting.None) ?? string.Empty);
                    }
                });
            }
            else
            {
                Answer(context, 404, "text/plain", "No route " + request.HttpMethod + " " + path);
            }
        }

        private static bool Is(string path, string expected) => string.Equals(path, expected, StringComparison.OrdinalIgnoreCase);

        private static void RequireMethod(HttpListenerContext context, string method, Action action)
        {
            if (!string.Equals(context.Request.HttpMethod, method, StringComparison.OrdinalIgnoreCase))
            {
                Answer(context, 405, "text/plain", "Method " + context.Request.HttpMethod + " is not allowed here");
                return;
            }

            action();
        }

        // ---------------- auth ----------------

        private void Authenticate(HttpListenerContext context, byte[] body)
        {
            var service = context.Request.Headers["Service"];
            var schema = context.Request.Headers["ValidationSchema"];
            if (string.IsNullOrWhiteSpace(service) || string.IsNullOrWhiteSpace(schema))
            {
                Answer(context, 400, "text/plain", "Headers Service and ValidationSchema are required");
                return;
            }

            JObject credentials;
            try
            {
                credentials = ParseJson(Encoding.UTF8.GetString(body)) as JObject;
            }
            catch (JsonException)
            {
                credentials = null;
            }

            if (credentials == null || !acceptedCredentials.OfType<JObject>().Any(accepted => Accepts(accepted, schema, credentials)))
            {
                Answer(context, 403, "text/plain", "Access denied for these credentials");
                return;
            }

            var key = Guid.NewGuid().ToString("N");
            lock (sync)
            {
                sessions[key] = new Session { Service = service, ValidUntil = DateTime.UtcNow + sessionLifetime };
            }

            Answer(context, 200, "text/plain; charset=utf-8", key, new[] { new KeyValuePair<string, string>("TokenRelativeLifeTime", sessionLifetime.ToString("c")) });
        }

        // An accepted entry names its schema and the JSON fields the credentials must carry, but for two: "restaurantId" is
        // compared with the sent "identity" decrypted as RKeeperRestaurantCredentials encrypts it (AES, zero key and IV,
        // base64); "pin" is compared, as its SHA-256 in lower-case hex, with the sent "secret" (DefaultPosCredentials).
        private static bool Accepts(JObject accepted, string schema, JObject credentials)
        {
            if (!string.Equals((string)accepted["schema"], schema, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            foreach (var field in accepted.Properties().Where(p => p.Name != "schema"))
            {
                var sent = credentials.Properties().FirstOrDefault(p => string.Equals(p.Name, field.Name, StringComparison.OrdinalIgnoreCase))?.Value;
                var expected = field.Value.ToString();
                if (field.Name == "restaurantId")
                {
                    sent = DecryptRestaurantId((string)credentials["identity"]);
                }
                else if (field.Name == "pin")
                {
                    sent = credentials["secret"];
                    using (var sha = SHA256.Create())
                    {
                        expected = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(expected)).Select(b => b.ToString("x2")));
                    }
                }

                if (sent == null || !string.Equals(sent.ToString(), expected, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            return true;
        }

        private static string DecryptRestaurantId(string identity)
        {
            if (string.IsNullOrEmpty(identity))
            {
                return null;
            }

            try
            {
                using (var aes = Aes.Create())
                using (var decryptor = aes.CreateDecryptor(new byte[32], new byte[16]))
                {
                    var encrypted = Convert.FromBase64String(identity);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length));
                }
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return null;
            }
        }

        private void WithSession(HttpListenerContext context, Action action)
        {
            var key = context.Request.Headers["Session"];
            bool valid;
            lock (sync)
            {
                valid = key != null && sessions.TryGetValue(key, out var session) && session.ValidUntil > DateTime.UtcNow;
            }

            if (!valid)
            {
                Answer(context, 403, "application/json; charset=utf-8",
                    Error("Session is missing or expired", "Get a new session key at " + AuthPath, "unexpected").ToString(Formatting.None));
                return;
            }

            action();
        }

        // ---------------- settings API ----------------

        private void AnswerSettings(HttpListenerContext context, byte[] body)
        {
            var keys = ParseJson(Encoding.UTF8.GetString(body)) as JArray;
            if (keys == null)
            {
                Answer(context, 400, "text/plain", "A JSON array of setting keys is expected");
                return;
            }

            var answer = new JObject();
            lock (sync)
            {
                foreach (var key in keys.Values<string>())
                {
                    if (key != null && organizationSettings.TryGetValue(key, out var value))
                    {
                        answer[key] = value;
                    }
                }
            }

            Answer(context, 200, "application/json; charset=utf-8", answer.ToString(Formatting.None));
        }

        // ---------------- guest sync API ----------------

        private void AnswerGuestSync(HttpListenerContext context, string route)
        {
            // epoch/{e}/large/{rev} or epoch/{e}/small/{rev}
            var parts = route.Split('/');
            if (parts.Length != 4 || parts[0] != "epoch" || !long.TryParse(parts[1], out var epochAsked)
                || (parts[2] != "large" && parts[2] != "small") || !long.TryParse(parts[3], out var revision))
            {
                Answer(context, 404, "text/plain", "No route " + route);
                return;
            }

            var large = parts[2] == "large";
            var answer = new JObject();
            lock (sync)
            {
                answer["epoch"] = new JObject
                {
                    ["epochNumber"] = epoch,
                    ["largeRevision"] = guests.Count == 0 ? 0 : guests.Max(g => g.LargeRevision),
                    ["smallRevision"] = guests.Count == 0 ? 0 : guests.Max(g => g.SmallRevision),
                };
                if (!IsTrue(Setting("AllowLocalPayments")))
                {
                    answer["result"] = 5; // OfflineDenied
                    answer["data"] = new JArray();
                }
                else if (epochAsked != epoch)
                {
                    answer["result"] = 4; // EpochMismatch
                    answer["data"] = new JArray();
                }
                else
                {
                    answer["result"] = 1; // Success
                    answer["data"] = new JArray(guests
                        .Where(g => (large ? g.LargeRevision : g.SmallRevision) > revision)
                        .OrderBy(g => large ? g.LargeRevision : g.SmallRevision)
                        .Select(g => large ? LargeGuestJson(g) : SmallGuestJson(g)));
                }
            }

            Answer(context, 200, "application/json; charset=utf-8", answer.ToString(Formatting.None));
        }

        private static JObject LargeGuestJson(Guest guest) => new JObject
        {
            ["loginEntryId"] = guest.Id,
            ["isRemoved"] = false,
            ["name"] = guest.Name,
            ["gender"] = guest.Gender,
            ["cardNumber"] = guest.CardNumber,
            ["cardTrack"] = guest.CardTrack,
            ["phoneHash"] = guest.Phone == null ? null : PhoneHash(guest.Phone),
            ["hasPhoto"] = !string.IsNullOrEmpty(guest.PhotoUrl),
            ["birthdate"] = guest.Birthday,
            ["revision"] = guest.LargeRevision,
        };

        private static JObject SmallGuestJson(Guest guest) => new JObject
        {
            ["loginEntryId"] = guest.Id,
            ["balance"] = guest.Bonus,
            ["revision"] = guest.SmallRevision,
        };

        // The agent looks phones up locally by this hash (PhoneHashHelper): SHA-1 over the phone's UTF-8 bytes and a
        // 20-byte zero salt, repeated over the hash and the salt 35 times in all, as lower-case hex.
        private static string PhoneHash(string phone)
        {
            var salt = new byte[20];
            using (var sha1 = SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(phone).Concat(salt).ToArray());
                for (var i = 1; i < 35; i++)
                {
                    hash = sha1.ComputeHash(hash.Concat(salt).ToArray());
                }

                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        // ---------------- wire helpers ----------------

        private static JToken ParseJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
            {
                return JToken.ReadFrom(reader);
            }
        }

        /// <summary>The request body, inflated when sent with Content-Encoding: deflate.</summary>
        private static byte[] ReadRequestBody(HttpListenerRequest request)
        {
            byte[] bytes;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                bytes = buffer.ToArray();
            }

            var encoding = request.Headers["Content-Encoding"];
            if (bytes.Length > 0 && encoding != null && encoding.IndexOf("deflate", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                bytes = Inflate(bytes);
            }

            return bytes;
        }

        private static byte[] Inflate(byte[] bytes)
        {
            // raw DEFLATE as .NET's DeflateStream writes it; a zlib wrapper (78 xx) is skipped
            var offset = bytes.Length > 2 && bytes[0] == 0x78 && (bytes[0] * 256 + bytes[1]) % 31 == 0 ? 2 : 0;
            using (var input = new DeflateStream(new MemoryStream(bytes, offset, bytes.Length - offset), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }

        private static void Answer(HttpListenerContext context, int status, string contentType, string body, IEnumerable<KeyValuePair<string, string>> headers = null)
        {
            Answer(context, status, contentType, Encoding.UTF8.GetBytes(body ?? string.Empty), headers);
        }

        /// <summary>Writes the answer, deflated when the client accepts deflate.</summary>
        private static void Answer(HttpListenerContext context, int status, string contentType, byte[] body, IEnumerable<KeyValuePair<string, string>> headers = null)
        {
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            foreach (var header in headers ?? Enumerable.Empty<KeyValuePair<string, string>>())
            {
                response.AddHeader(header.Key, header.Value);
            }

            var accepts = context.Request.Headers["Accept-Encoding"];
            if (body.Length > 0 && accepts != null && accepts.IndexOf("deflate", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                using (var buffer = new MemoryStream())
                {
                    using (var deflate = new DeflateStream(buffer, CompressionMode.Compress, true))
                    {
                        deflate.Write(body, 0, body.Length);
                    }

                    body = buffer.ToArray();
                }

                response.AddHeader("Content-Encoding", "deflate");
            }

            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }

        private static NameValueCollection ParseQuery(string query)
        {
            var result = new NameValueCollection();
            foreach (var pair in (query ?? string.Empty).TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                result.Add(Unescape(parts[0]), parts.Length > 1 ? Unescape(parts[1]) : string.Empty);
            }

            return result;
        }

        private static string Unescape(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));
    }
}
