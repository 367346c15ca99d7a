/*
 * Holds the HTTP endpoint, the optional basic-auth credentials and the TCP endpoint that the
 * client reads.
 */
namespace Module.Rk7XmlInterface.Client
{
    public class Rk7XmlInterfaceClientConfiguration
    {
        public Rk7XmlInterfaceConnectionInfo HttpConnectionInfo { get; set; }
                
        public Rk7XmlInterfaceCredentials BasicAuth { get; set; }

        public Rk7XmlInterfaceConnectionInfo TcpConnectionInfo { get; set; }
    }
}
