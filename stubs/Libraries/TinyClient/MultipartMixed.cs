// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. The batch wire format (multipart/mixed of application/http messages):
//
//   request:  Content-Type: multipart/mixed; boundary="batch_<guid>"
//             --batch_<guid>\r\n
//             Content-Type: application/http; msgtype=request\r\n
//             \r\n
//             POST /api/v2/orders?x=1 HTTP/1.1\r\n           (origin-form: the sub-request's absolute path and query)
//             Host: 127.0.0.1:5000\r\n
//             <custom headers>\r\n
//             Content-Type: application/json; charset=utf-8\r\n (only when the sub-request has a body)
//             \r\n
//             <body>\r\n
//             --batch_<guid>--\r\n
//   response: the same framing with any boundary; each part's body is "HTTP/1.1 <code> <reason>", headers, a blank line,
//             then the sub-response body. Each part is read as an HttpResponse<string> (status, headers, body), in order;
//             an answer that is not multipart, or a part without a status line, throws InvalidDataException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using TinyClient.Response;

namespace TinyClient
{
    internal sealed class MultipartMixedContent : IContent
    {
        private readonly HttpClientRequest[] requests;
        private readonly string boundary = "batch_" + Guid.NewGuid().ToString("N");

        public MultipartMixedContent(HttpClientRequest[] requests)
        {
            this.requests = requests ?? new HttpClientRequest[0];
        }

        public string ContentType => "multipart/mixed; boundary=\"" + boundary + "\"";

        public byte[] GetBytes(Uri hostUri)
        {
            var sb = new StringBuilder();
            foreach (var request in requests)
            {
                var uri = request.GetUri(hostUri.OriginalString);
                sb.Append("--").Append(boundary).Append("\r\n");
                sb.Append("Content-Type: application/http; msgtype=request\r\n\r\n");
                sb.Append(request.Method.Name).Append(' ').Append(uri.PathAndQuery).Append(" HTTP/1.1\r\n");
                sb.Append("Host: ").Append(uri.Authority).Append("\r\n");
                foreach (var header in request.CustomHeaders)
                {
                    sb.Append(header.Key).Append(": ").Append(header.Value).Append("\r\n");
                }
                if (request.Content != null)
                {
                    sb.Append("Content-Type: ").Append(request.Content.ContentType).Append("\r\n\r\n");
                    sb.Append(Encoding.UTF8.GetString(request.Content.GetBytes(hostUri)));
                }
                else
                {
                    sb.Append("\r\n");
                }
                sb.Append("\r\n");
            }
            sb.Append("--").Append(boundary).Append("--\r\n");
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        public override string ToString() => $"multipart/mixed of {requests.Length} requests: " + string.Join(", ", requests.Select(r => r.ToString()));
    }

    internal static class MultipartMixedReader
    {
        public static IHttpResponse[] Read(IHttpResponse response)
        {
            var contentType = response.Headers.FirstOrDefault(h => string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)).Value;
            var boundary = GetBoundary(contentType);
            var body = response.Info.Content ?? string.Empty;
            if (boundary == null)
            {
                throw new InvalidDataException($"Response is not multipart (Content-Type: '{contentType}').");
            }

            var delimiter = "--" + boundary;
            var result = new List<IHttpResponse>();
            var position = body.IndexOf(delimiter, StringComparison.Ordinal);
            while (position >= 0)
            {
                var partStart = position + delimiter.Length;
                if (string.CompareOrdinal(body, partStart, "--", 0, 2) == 0) break; // closing delimiter
                partStart = SkipLineEnd(body, partStart);
                var next = body.IndexOf("\n" + delimiter, partStart, StringComparison.Ordinal);
                if (next < 0) break;
                var partEnd = next > partStart && body[next - 1] == '\r' ? next - 1 : next;
                result.Add(ReadPart(body.Substring(partStart, partEnd - partStart), response.Info.RequestUri));
                position = next + 1;
            }
            return result.ToArray();
        }

        private static IHttpResponse ReadPart(string part, Uri requestUri)
        {
            // part headers (Content-Type: application/http; msgtype=response), then the HTTP message
            SplitHead(part, out _, out var message);
            var lineEnd = message.IndexOf('\n');
            var statusLine = (lineEnd < 0 ? message : message.Substring(0, lineEnd)).TrimEnd('\r');
            var statusParts = statusLine.Split(' ');
            if (statusParts.Length < 2 || !statusParts[0].StartsWith("HTTP/", StringComparison.OrdinalIgnoreCase)
                || !int.TryParse(statusParts[1], out var code))
            {
                throw new InvalidDataException($"Invalid multipart sub-response status line '{statusLine}'.");
            }

            var rest = lineEnd < 0 ? string.Empty : message.Substring(lineEnd + 1);
            SplitHead(rest, out var headers, out var content);
            return new HttpResponse<string>(new ResponseInfo(requestUri, content, headers, (HttpStatusCode)code), content);
        }

        // head lines up to the first empty line; the rest is the body
        private static void SplitHead(string text, out KeyValuePair<string, string>[] headers, out string body)
        {
            var list = new List<KeyValuePair<string, string>>();
            var position = 0;
            while (position < text.Length)
            {
                var lineEnd = text.IndexOf('\n', position);
                var line = (lineEnd < 0 ? text.Substring(position) : text.Substring(position, lineEnd - position)).TrimEnd('\r');
                position = lineEnd < 0 ? text.Length : lineEnd + 1;
                if (line.Length == 0) break;
                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    list.Add(new KeyValuePair<string, string>(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
                }
            }
            headers = list.ToArray();
            body = text.Substring(position);
        }

        private static int SkipLineEnd(string text, int position)
        {
            while (position < text.Length && (text[position] == ' ' || text[position] == '\t')) position++;
            if (position < text.Length && text[position] == '\r') position++;
            if (position < text.Length && text[position] == '\n') position++;
            return position;
        }

        private static string GetBoundary(string contentType)
        {
            if (contentType == null || !contentType.TrimStart().StartsWith("multipart/", StringComparison.OrdinalIgnoreCase)) return null;
            foreach (var parameter in contentType.Split(';').Skip(1))
            {
                var pair = parameter.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("boundary", StringComparison.OrdinalIgnoreCase))
                {
                    return pair[1].Trim().Trim('"');
                }
            }
            return null;
        }
    }
}
