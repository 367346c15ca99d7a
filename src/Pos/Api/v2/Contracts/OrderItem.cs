using System;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
 /// <summary>
    /// Позиция заказа.
    /// </summary>
    [DataContract(Name = "orderItem")]
    public sealed class OrderItem
    {
        /// <summary>
        /// Id
        /// </summary>
        [DataMember(Name = "Id")]
        [JsonProperty("id")]
        public Guid Id { get; set; }
        /// <summary>
        /// Код продукта.
        /// </summary>
        [DataMember(Name = "productCode")]
        [JsonProperty("productCode")]
        public string ProductCode { get; set; }

        /// <summary>
        /// Название продукта.
        /// </summary>
        [DataMember(Name = "productName")]
        [JsonProperty("productName")]
        public string ProductName { get; set; }

        /// <summary>
        /// Количество.
        /// </summary>
        [DataMember(Name = "amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        /// <summary>
        /// Сумма позиции в рублях (копейки после точки).
        /// </summary>
        [DataMember(Name = "sum")]
        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        /// <summary>
        /// Итоговая сумма продукта в рублях (копейки после точки). 
        /// Если Sum = 100, а SumAfterDiscount = 90, то скидка на продукт составила 10 рублей.
        /// </summary>
        [DataMember(Name = "sumAfterDiscount")]
        [JsonProperty("sumAfterDiscount")]
        public decimal SumAfterDiscount { get; set; }

        /// <summary>
        /// Сумма наценки.
        /// </summary>
        [DataMember(Name = "extracharge")]
        [JsonProperty("extracharge")]
        public decimal Extracharge { get; set; }

        /// <summary>
        /// Сумма скидки.
        /// </summary>
        [DataMember(Name = "discount")]
        [JsonProperty("discount")]
        public decimal Discount { get; set; }

        /// <summary>
        /// Комментарий к позиции заказа.
        /// </summary>
        [DataMember(Name = "comment")]
        [JsonProperty("comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Дата и время распечатки позиции заказа. 
        /// </summary>
        [DataMember(Name = "printTime")]
        [JsonProperty("printTime")]
        public DateTimeOffset? PrintTime { get; set; }

        /// <summary>
        /// Название категории.        
        /// </summary>
        [DataMember(Name = "productCategory")]
        [JsonProperty("productCategory")]
        public string ProductCategory { get; set; }

        /// <summary>
        /// Код юр. лица, которому принадлежит позиция заказа.
        /// </summary>
        [DataMember(Name = "legalEntityCode")]
        [JsonProperty("legalEntityCode")]
        public Guid? LegalEntityCode { get; set; }

        /// <summary>
        /// One-line log text. Id is not included. Text fields are bracketed so that empty or padded
        /// values stay visible, and LegalEntityCode appears only when it has a value.
        /// </summary>
        public override string ToString()
        {
            // Numbers and PrintTime are formatted with the current culture, so separators vary by
            // machine. For example, Sum 100 and SumAfterDiscount 90 print as "Sum:100
            // SumAfterDiscount:90", which is a 10-ruble discount.
            return new StringBuilder()
                .Append($"ProductCode:[{ProductCode}]")
                .Append($" ProductName:[{ProductName}]")
                .Append($" Amount:{Amount}")
                .Append($" Sum:{Sum}")
                .Append($" SumAfterDiscount:{SumAfterDiscount}")
                .Append($" Extracharge:{Extracharge}")
                .Append($" Discount:{Discount}")
                .Append($" Comment:[{Comment}]")
                .Append($" PrintTime:{PrintTime}")
                .Append($" ProductCategory:[{ProductCategory}]")
                .Append(LegalEntityCode.HasValue ? $" LegalEntityCode:[{LegalEntityCode}]" : string.Empty)
                .ToString();
        }
    }
}
