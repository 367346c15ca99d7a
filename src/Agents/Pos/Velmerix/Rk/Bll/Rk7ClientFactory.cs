using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client;
using System;

namespace Agents.Pos.Velmerix.Rk.Bll
{
    /// <summary>
    /// Клиент XML-интерфейса r_keeper 7 по настройкам кассового сервера:
    /// HTTP-сервер для запросов, TCP-сервер (XITransport) для SaveOrder/PayOrder.
    /// </summary>
    public static class Rk7ClientFactory
    {
        public static Rk7XmlInterfaceClient Create(RkeeperXmlInterfaceInfo settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            return new Rk7XmlInterfaceClient(
                new Rk7XmlInterfaceClientConfiguration
                {
                    HttpConnectionInfo = new Rk7XmlInterfaceConnectionInfo(settings.HttpCashBoxServer.Schema)
                    {
                        Host = settings.HttpCashBoxServer.Host,
                        Port = settings.HttpCashBoxServer.Port,
                        TimeOut = settings.HttpCashBoxServer.TimeOutSeconds
                    },
                    BasicAuth = new Rk7XmlInterfaceCredentials
                    {
                        Username = settings.HttpCashBoxServer.User.Username,
                        Password = settings.HttpCashBoxServer.User.Password
                    },
                    TcpConnectionInfo = new Rk7XmlInterfaceConnectionInfo
                    {
                        Host = settings.TcpCashBoxServer.Host,
                        Port = settings.TcpCashBoxServer.Port,
                        TimeOut = settings.TcpCashBoxServer.TimeOutSeconds
                    }
                });
        }
    }
}
