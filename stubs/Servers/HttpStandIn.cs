// Stand-in support: the HttpListener loop that each stand-in server runs on 127.0.0.1.
namespace StandIns
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;

    public abstract class HttpStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        public int Port { get; private set; }

        public string BaseUri => $"http://127.0.0.1:{Port}";

        /// <summary>Starts listening on http://127.0.0.1:port/ (a free port when port is 0).</summary>
        public HttpStandIn Start(int port)
        {
            Port = port == 0 ? FreePort() : port;
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = GetType().Name };
            thread.Start();
            return this;
        }

        private static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{GetType().Name}: {context.Request.HttpMethod} {context.Request.Url}: {e}");
                try
                {
                    Reply(context, 500, "text/plain", e.Message);
                }
                catch (Exception)
                {
                }
            }
        }

        protected abstract void Handle(HttpListenerContext context);

        protected static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        protected static void Reply(HttpListenerContext context, int status, string contentType, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }

        public void Dispose()
        {
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
