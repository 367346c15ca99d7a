using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    /// <summary>
    /// DTO для результата запроса инофрмации о клиенте
    /// </summary>
    [ComVisible(false)]
    [DataContract(Name = "userInfoResult")]
    public sealed class UserInfoResult
    {
        /// <summary>
        /// Данные пользователя
        /// </summary>
        [DataMember(Name = "userData")]
        public UserData UserData { get; set; }

        /// <summary>
        /// Информация КАРТЫ лояльности
        /// </summary>
        [DataMember(Name = "userLoyaltyInfo")]
        public UserLoyaltyInfo UserLoyaltyInfo { get; set; }
    }
}
