namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Типы информации, используемые при выдаче инфомации о маскировке карт и штрихкодов в кассовых системах.
    /// </summary>
    public enum CardMaskInfoType
    {
        /// <summary>
        /// Формат по умолчанию.
        /// </summary>
        IikoNetDefaultFormat,

        /// <summary>
        /// Формат Plastek.
        /// </summary>
        Plastek,

        /// <summary>
        /// Маска пластиковой карты.
        /// </summary>
        CardNumberMask,
        
        /// <summary>
        /// Маска штрихкода.
        /// </summary>
        CardBarcodeMask
    }
}
