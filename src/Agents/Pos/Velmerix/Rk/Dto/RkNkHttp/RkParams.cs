/*
 * Defines the XML envelope for an RPC call. A request root RKRPCREQ wraps the parameters under
 * ConstantParams, and a response root RKRPCRSP wraps them under VariableParams, both reusing one
 * parameter class that carries only XML mapping attributes.
 */
using System;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.RkNkHttp
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "RkRpcParams", Namespace = "")]
	public class RkRpcParams
	{
		[XmlElement(ElementName = "B64Value")]
		public string B64Data { get; set; }

		/// <summary>
		/// As a byte[], B63Data is written as base64 text by XmlSerializer, while B64Data is a
		/// string passed through unchanged.
		/// </summary>
		[XmlElement(ElementName = "B63Value")]
		public byte[] B63Data { get; set; }

		[XmlElement(ElementName = "I32Value")]
		public int I32Data { get; set; }

		[XmlElement(ElementName = "I64Value")]
		public long I64Data { get; set; }
	}

	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "RKRPCREQ", Namespace = "")]
	public class RkRpcRequest
	{
		[XmlElement(ElementName = "ConstantParams")]
		public RkRpcParams Params { get; set; }
	}

	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "RKRPCRSP", Namespace = "")]
	public class RkRpcResponse
	{
		[XmlElement(ElementName = "VariableParams")]
		public RkRpcParams Params { get; set; }

		/// <summary>
		/// Only the response creates its parameter object; a request built without setting Params
		/// omits ConstantParams.
		/// </summary>
		public RkRpcResponse()
		{
			Params = new RkRpcParams();
		}
	}

}
