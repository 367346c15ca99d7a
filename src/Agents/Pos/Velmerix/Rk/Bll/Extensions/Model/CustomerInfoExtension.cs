namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Model
{
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    /// <summary>
    /// Представляет функциональность расширения <see cref="Bll.Model.CustomerInfo"/>.
    /// </summary>
    public static class CustomerInfoExtension
    {
        /// <summary>
        /// Выполняет приведение <see cref="Bll.Model.CustomerInfo"/> к <see cref="FindEMailIncomeData"/>.
        /// </summary>
        /// <param name="value"><see cref="Bll.Model.CustomerInfo"/> приводимый к <see cref="FindEMailIncomeData"/>.</param>
        /// <returns>Экземпляр <see cref="FindEMailIncomeData"/> класса.</returns>
        public static FindEMailIncomeData ToFindEMailIncomeData(this Bll.Model.CustomerInfo value)
        {
            // A null customer still yields an empty request object, not null. A missing anonymous
            // marketing flag is sent as false.
            return value != null
                ? new FindEMailIncomeData() 
                {
                    AuthCode = value.Credential, 
                    MagicCode = value.MagicCode, 
                    IsAnonymousMarketingAction = value.AnonymousMAFlag ?? false
                }
                : new FindEMailIncomeData();
        }
    }
}
