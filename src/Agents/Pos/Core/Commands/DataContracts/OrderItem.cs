/*
 * Describes one order line as an immutable value, with a field-by-field similarity check and a
 * log-friendly text form.
 */
using System;
using System.Text;

namespace Agents.Pos.Core.Commands.DataContracts
{
    public class OrderItem
    {
        /// <summary>
        /// printTime is optional and defaults to null, and no argument is validated.
        /// </summary>
        public OrderItem(Guid id, string productCode, string productName, double amount, decimal sum, decimal sumAfterDiscount, 
            decimal extracharge, decimal discount, string comment, string productCategory, DateTimeOffset? printTime = null)
        {
            Id = id;
            ProductCode = productCode;
            ProductName = productName;
            Amount = amount;
            Sum = sum;
            SumAfterDiscount = sumAfterDiscount;
            Extracharge = extracharge;
            Discount = discount;
            Comment = comment;
            PrintTime = printTime;
            ProductCategory = productCategory;
        }

        public Guid Id { get; }
        public string ProductCode { get; }
        public string ProductName { get; }
        public double Amount { get; }
        public decimal Sum { get; }
        public decimal SumAfterDiscount { get; }
        public decimal Extracharge { get; }
        public decimal Discount { get; }
        public string Comment { get; }
        public DateTimeOffset? PrintTime { get; }
        public string ProductCategory { get; }
        
        /// <summary>
        /// Compares all eleven properties in turn and returns false at the first difference, so a
        /// null item throws NullReferenceException. Strings compare ordinally and case-sensitively.
        /// Decimals compare by value, so 5m and 5.00m match. Amount is a double compared exactly,
        /// so 0.1 + 0.2 and 0.3 count as different. PrintTime matches when both are null, or when
        /// both point to the same instant even if their offsets differ.
        /// </summary>
        public bool IsSimilarTo(OrderItem item)
        {
            if (Id != item.Id)
                return false;

            if (ProductCode != item.ProductCode)
                return false;

            if (ProductName != item.ProductName)
                return false;

            if (Amount != item.Amount)
                return false;

            if (Sum != item.Sum)
                return false;

            if (SumAfterDiscount != item.SumAfterDiscount)
                return false;

            if (Comment != item.Comment)
                return false;

            if (ProductCategory != item.ProductCategory)
                return false;

            if (Extracharge != item.Extracharge)
                return false;

            if (Discount != item.Discount)
                return false;

            if (PrintTime != item.PrintTime)
                return false;

            return true;
        }

        /// <summary>
        /// Text fields are bracketed so empty strings and padding show, and a null PrintTime prints
        /// as nothing after its label.
        /// </summary>
        public override string ToString()
        {
            return new StringBuilder().Append($"Id: {Id}")
                .Append($" ProductCode:[{ProductCode}]")
                .Append($" ProductName:[{ProductName}]")
                .Append($" Amount:{Amount}")
                .Append($" Sum:{Sum}")
                .Append($" SumAfterDiscount:{SumAfterDiscount}")
                .Append($" Extracharge:{Extracharge}")
                .Append($" Discount:{Discount}")
                .Append($" Comment:[{Comment}]")
                .Append($" PrintTime:{PrintTime}")
                .Append($" ProductCategory:[{ProductCategory}]")
                .ToString();
        }
    }
}
