namespace Agents.Pos.Velmerix.Agent
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Web;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Hosts an [XmlSerializerFormat] WebInvoke contract (Xml, Bare) with WebServiceHost. Mono's WebHttpBehavior reads and writes
    /// XML bodies with DataContractSerializer only, and can't write the fault of an operation that throws (the process ends);
    /// this behavior adds what .NET Framework does there: request and reply formatters that use XmlSerializer for the
    /// operation's parameter and return types, and an HTTP 500 answer with the error's message.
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

            protected override void AddServerErrorHandlers(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new ErrorAnswer());
            }
        }

        private class ErrorAnswer : IErrorHandler
        {
            public bool HandleError(Exception error)
            {
                return true;
            }

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                fault = XmlMessage(new XmlSerializer(typeof(string)), error.Message);
                fault.Properties[HttpResponseMessageProperty.Name] = new HttpResponseMessageProperty { StatusCode = HttpStatusCode.InternalServerError };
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
                return XmlMessage(result, value);
            }
        }

        private static Message XmlMessage(XmlSerializer serializer, object value)
        {
            var body = new MemoryStream();
            serializer.Serialize(body, value);
            body.Position = 0;
            var message = Message.CreateMessage(MessageVersion.None, null, XmlReader.Create(body));
            message.Properties[WebBodyFormatMessageProperty.Name] = new WebBodyFormatMessageProperty(WebContentFormat.Xml);
            return message;
        }
    }
}
