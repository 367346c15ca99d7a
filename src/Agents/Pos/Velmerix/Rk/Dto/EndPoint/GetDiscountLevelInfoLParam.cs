using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
	/// <summary>
	/// запрос для метода получения данных скидочного уровня GetDiscountLevelInfoL
	/// </summary>
	[XmlRoot(ElementName="GetDiscLevelInfoLParam", Namespace="")]
	[XmlSerializerFormat]
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable]
	public class GetDiscountLevelInfoLParam
	{
	}
}
