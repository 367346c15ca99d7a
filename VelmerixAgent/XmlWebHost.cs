namespace Agents.Pos.Velmerix.Agent
{
    using System;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Web;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Hosts an [XmlSerializerFormat] WebInvoke contract (Xml, Bare) with WebServiceHost. Mono's WebHttpBehavior reads and writes
    /// XML bodies with DataContractSerializer only; this behavior adds what .NET Framework does there: request and reply
    /// formatters that use XmlSerializer for the operation's parameter and return types.
    /// </summary>
    public static class XmlWebHost
    {
        public static WebServiceHost Open(object singleton, Type contract, Uri address)
        {
            var host = new WebServiceHost(singleton, address);
            host.AddServiceEndpoint(contract, new WebHttpBinding(), string.Empty).Behaviors.Add(new XmlSerializerWebHttpBehavior());
            host.Open();
            return host;
        }

        private class XmlSerializerWebHttpBehavior : WebHttpBehavior
        {
            protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operation, ServiceEndpoint endpoint)
            {
                return new XmlSerializerFormatter(operation);
            }

            protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operation, ServiceEndpoint endpoint)
            {
                return new XmlSerializerFormatter(operation);
            }
        }

        private class XmlSerializerFormatter : IDispatchMessageFormatter
        {
            private readonly XmlSerializer parameter;
            private readonly XmlSerializer result;

            public XmlSerializerFormatter(OperationDescription operation)
            {
                parameter = new XmlSerializer(operation.SyncMethod.GetParameters().Single().ParameterType);
                result = new XmlSerializer(operation.SyncMethod.ReturnType);
            }

            public void DeserializeRequest(Message message, object[] parameters)
            {
                if (message.IsEmpty)
                {
                    return;
                }

                using (var reader = message.GetReaderAtBodyContents())
                {
                    parameters[0] = parameter.Deserialize(reader);
                }
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object value)
            {
                var body = new MemoryStream();
                result.Serialize(body, value);
                body.Position = 0;
                var reply = Message.CreateMessage(MessageVersion.None, null, XmlReader.Create(body));
                reply.Properties[WebBodyFormatMessageProperty.Name] = new WebBodyFormatMessageProperty(WebContentFormat.Xml);
                return reply;
            }
        }
    }
}
