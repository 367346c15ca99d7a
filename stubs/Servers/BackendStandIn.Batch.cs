// Stand-in for the cloud loyalty backend (see BackendStandIn.cs): the Pos API v2 batch endpoint. The request body is
// multipart/mixed, each part "Content-Type: application/http; msgtype=request" holding one HTTP request (request line,
// headers, blank line, JSON body), as PosApiClient builds it through TinyClient's SetMultipartContent. The parts run
// in order under one lock; a part's user reference {"batchIndex": n} names the guest that part n ("user", "user/byToken")
// authorized. The answer is multipart/mixed with one "application/http; msgtype=response" part per request, in order.
namespace StandIns
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;
    using Newtonsoft.Json;

    public partial class BackendStandIn
    {
        private void AnswerBatch(HttpListenerContext context, byte[] body)
        {
            var boundary = GetBoundary(context.Request.ContentType);
            if (boundary == null)
            {
                Answer(context, 400, "text/plain", "multipart/mixed body with a boundary expected");
                return;
            }

            List<SubRequest> parts;
            try
            {
                parts = ReadParts(Encoding.UTF8.GetString(body), boundary);
            }
            catch (FormatException e)
            {
                Answer(context, 400, "text/plain", e.Message);
                return;
            }

            var batch = new BatchContext();
            var results = new List<ApiResult>();
            lock (sync)
            {
                for (var i = 0; i < parts.Count; i++)
                {
                    batch.Index = i;
                    var part = parts[i];
                    var route = part.Path.TrimStart('/');
                    var prefix = posApiV2Path.TrimStart('/') + "/";
                    if (route.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        route = route.Substring(prefix.Length);
                    }

                    results.Add(Execute(part.Method, route, ParseQuery(part.Query), part.Body, batch));
                }
            }

            var responseBoundary = "batchresponse_" + Guid.NewGuid().ToString("N");
            var answer = new StringBuilder();
            foreach (var result in results)
            {
                answer.Append("--").Append(responseBoundary).Append("\r\n");
                answer.Append("Content-Type: application/http; msgtype=response\r\n\r\n");
                answer.Append("HTTP/1.1 ").Append(result.Status).Append(' ').Append(ReasonPhrase(result.Status)).Append("\r\n");
                if (result.Body != null)
                {
                    answer.Append("Content-Type: application/json; charset=utf-8\r\n\r\n");
                    answer.Append(result.Body.ToString(Formatting.None));
                }
                else
                {
                    answer.Append("\r\n");
                }

                answer.Append("\r\n");
            }

            answer.Append("--").Append(responseBoundary).Append("--\r\n");
            Answer(context, 200, "multipart/mixed; boundary=\"" + responseBoundary + "\"", Encoding.UTF8.GetBytes(answer.ToString()));
        }

        private static string ReasonPhrase(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 204: return "No Content";
                case 400: return "Bad Request";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                case 409: return "Conflict";
                default: return ((HttpStatusCode)status).ToString();
            }
        }

        private sealed class SubRequest
        {
            public string Method;
            public string Path;
            public string Query;
            public string Body;
        }

        private static string GetBoundary(string contentType)
        {
            if (contentType == null || !contentType.TrimStart().StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return contentType.Split(';').Skip(1)
                .Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2 && p[0].Trim().Equals("boundary", StringComparison.OrdinalIgnoreCase))
                .Select(p => p[1].Trim().Trim('"'))
                .FirstOrDefault();
        }

        private static List<SubRequest> ReadParts(string body, string boundary)
        {
            var delimiter = "--" + boundary;
            var parts = new List<SubRequest>();
            var position = body.IndexOf(delimiter, StringComparison.Ordinal);
            if (position < 0)
            {
                throw new FormatException("No boundary '" + boundary + "' in the body");
            }

            while (true)
            {
                var start = position + delimiter.Length;
                if (string.CompareOrdinal(body, start, "--", 0, 2) == 0)
                {
                    return parts;
                }

                start = body.IndexOf('\n', start) + 1;
                var next = body.IndexOf("\n" + delimiter, start, StringComparison.Ordinal);
                if (start <= 0 || next < 0)
                {
                    throw new FormatException("Unterminated multipart part");
                }

                var end = next > start && body[next - 1] == '\r' ? next - 1 : next;
                parts.Add(ReadPart(body.Substring(start, end - start)));
                position = next + 1;
            }
        }

        private static SubRequest ReadPart(string part)
        {
            // the part's own headers, then the HTTP request message
            var message = SkipHead(part, out var partHeaders);
            var contentType = partHeaders.TryGetValue("Content-Type", out var type) ? type : string.Empty;
            if (contentType.IndexOf("application/http", StringComparison.OrdinalIgnoreCase) < 0)
            {
                throw new FormatException("A batch part must be application/http, not '" + contentType + "'");
            }

            var lineEnd = message.IndexOf('\n');
            var requestLine = (lineEnd < 0 ? message : message.Substring(0, lineEnd)).TrimEnd('\r').Split(' ');
            if (requestLine.Length < 2)
            {
                throw new FormatException("Invalid request line in a batch part");
            }

            var body = SkipHead(lineEnd < 0 ? string.Empty : message.Substring(lineEnd + 1), out _);
            var target = requestLine[1];
            if (target.StartsWith("http", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(target, UriKind.Absolute, out var absolute))
            {
                target = absolute.PathAndQuery;
            }

            var question = target.IndexOf('?');
            return new SubRequest
            {
                Method = requestLine[0],
                Path = question < 0 ? target : target.Substring(0, question),
                Query = question < 0 ? string.Empty : target.Substring(question + 1),
                Body = body,
            };
        }

        private static string SkipHead(string text, out Dictionary<string, string> headers)
        {
            headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var position = 0;
            while (position < text.Length)
            {
                var lineEnd = text.IndexOf('\n', position);
                var line = (lineEnd < 0 ? text.Substring(position) : text.Substring(position, lineEnd - position)).TrimEnd('\r');
                position = lineEnd < 0 ? text.Length : lineEnd + 1;
                if (line.Length == 0)
                {
                    break;
                }

                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            return text.Substring(position);
        }
    }
}
