/*
 * Describes one server endpoint; ToString builds its base URI from the scheme, host and port.
 */
using System;

namespace Module.Rk7XmlInterface.Client
{
    public class Rk7XmlInterfaceConnectionInfo
    {
        private readonly string httpSchema;

        public Rk7XmlInterfaceConnectionInfo(string httpSchema = "https")
        {
            this.httpSchema = httpSchema;
        }

        public string Host { get; set; }

        public int Port { get; set; }

        public int TimeOut { get; set; }

        public override string ToString()
        {
            return new Uri($"{httpSchema}://{Host}:{Port}").ToString();
        }
    }
}
