/*
 * Turns a fiscal binding result into an OrderPositionInfo, keeping only the identifying fields.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider.Converters
{
    using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    public static class OrderPositionFiscalBindingExtension
    {
        public static OrderPositionInfo ToOrderPositionInfo(
            this OrderPositionFiscalBindingResult value)
        {
            // A null binding gives a null result instead of an exception.
            if (value == null)
            {
                return null;
            }

            // Amount and Quantity are set to zero because the binding carries neither; FrCode goes
            // into FrGuid, and Type is dropped.
            return
                new OrderPositionInfo
                    {
                        OrderGuid = value.OrderGuid,
                        Uni = value.Uni,
                        Amount = 0,
                        FrGuid = value.FrCode,
                        Guid = value.Guid,
                        Quantity = 0
                    };
        }
    }
}
