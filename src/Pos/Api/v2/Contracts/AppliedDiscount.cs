using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
	/// <summary>Информация о применённой к заказу скидке по программе лояльности</summary>
    [DataContract(Name = "appliedDiscount")]
    public sealed class AppliedDiscount
	{
		/// <summary>
		///   Id программы лояльности.<br /> Поле заполняется платформенной программой лояльности, если она рассчитывает
		///   скидку внутри себя. Если скидка была посчитана сторонней программой, то предоставившая её программа должна
		///   заполнить поле <paramref name="ProgramId" /> своим идентификатором.
		/// </summary>
        [DataMember(Name = "programId")]
        [JsonProperty("programId")]
        public Guid ProgramId { get; set; }

        /// <summary>
        /// Код операции
        /// </summary>
        [DataMember(Name = "operationCode")]
        [JsonProperty("operationCode")]
        public string OperationCode { get; set; }

		/// <summary>
		/// Код товара. Если скидка была применена к товару
		/// </summary>
        [DataMember(Name = "productCode")]
        [JsonProperty("productCode")]
        public string ProductCode { get; set; }

        /// <summary>
		/// Наименование товара. Если скидка была применена к товару
        /// </summary>
        [DataMember(Name = "productName")]
        [JsonProperty("productName")]
        public string ProductName { get; set; }

        /// <summary>
		/// Сумма скидки. При положительном значении сумма будет добавлена в скидку за позицию заказа.
        /// </summary>
        [DataMember(Name = "sum")]
        [JsonProperty("sum")]
        public decimal Sum { get; set; }

		/// <summary>
		///   Комментарий. Все комментарии ко всем скидкам в конце операции расчета объединяются разделителем ", " и
		///   выводятся на экран расчёта.
		/// </summary>
        [DataMember(Name = "comment")]
        [JsonProperty("comment")]
        public string Comment { get; set; }


	    /// <summary>
	    /// Strings are wrapped in brackets so empty and space-padded values stay visible. A null
	    /// string prints as [] too, so the log cannot tell null from empty.
	    /// </summary>
	    public override string ToString()
	    {
		    // Sum is formatted with the current culture, so 12.5 may print as 12,5. ProgramId
		    // prints in the default Guid form.
		    return string.Format("Program:{0} OperationCode:[{1}] ProductCode:[{2}] ProductName:[{3}] Sum:{4} Comment:[{5}]", ProgramId, OperationCode, ProductCode, ProductName, Sum, Comment);
	    }
	}
}
