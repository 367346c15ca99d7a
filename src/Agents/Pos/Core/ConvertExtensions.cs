/*
 * Maps internal command data contracts to API v2 contract types by copying fields one by one. The
 * order mapping takes its Id from the orderId argument rather than from the command, and it
 * converts each item through the private OrderItem mapper. The collection mappers return arrays in
 * input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Core.Commands;
using DataContracts = Agents.Pos.Core.Commands.DataContracts;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Core
{
	public static class ConvertExtensions
	{
		public static ProductLimit ToApiV2Dto(this DataContracts.ProductLimit limit)
		{
			return new ProductLimit()
			{
				IsFullAmountLimit = limit.IsFullAmountLimit,
				MaxBonusPayment = limit.MaxBonusPayment,
				MaxDiscount = limit.MaxDiscount,
				ProductCode = limit.ProductCode
			};
		}

		/// <summary>
		/// A null sequence throws ArgumentNullException from Select, and an empty one yields an
		/// empty array.
		/// </summary>
		public static ProductLimit[] ToApiV2Dtos(this IEnumerable<DataContracts.ProductLimit> limits)
		{
			return limits.Select(ToApiV2Dto).ToArray();
		}

		public static Order ToApiV2Dto(this CreateOrUpdateOrderCommand command, Guid orderId)
		{
			// Any field not listed here stays at its default in the resulting Order, so a field
			// added to either type has to be added here as well.
			return new Order()
			{
				Id = orderId,
				CashierName =  command.CashierName,
				FiscalChequeNumber = command.FiscalChequeNumber,
				GuestsCount = command.GuestsCount,
				Items = command.Items.Select(i => i.ToApiV2Dto()).ToArray(),
				Number = command.Number,
				OpenTime = command.OpenTime,
				RestarauntSectionName = command.RestarauntSectionName,
				Sum = command.Sum,
				SumAfterDiscount = command.SumAfterDiscount,
				WaiterName = command.WaiterName,
				TableNumber = command.TableNumber,
				PrepaySum = command.PrepaySum
			};
		}

		/// <summary>
		/// The item Id is copied from the item, unlike the order Id.
		/// </summary>
		static OrderItem ToApiV2Dto(this DataContracts.OrderItem item)
		{
			return new OrderItem()
			{
				Id = item.Id,
				Amount = item.Amount,
				Comment =  item.Comment,
				Discount = item.Discount,
				Extracharge = item.Extracharge,
				PrintTime = item.PrintTime,
				ProductCategory = item.ProductCategory,
				ProductCode = item.ProductCode,
				ProductName = item.ProductName,
				Sum = item.Sum,
				SumAfterDiscount = item.SumAfterDiscount,
			};
		}

		public static WalletPayment ToApiV2Dto(this DataContracts.WalletPayment obj)
		{
			return new WalletPayment()
			{
				Sum = obj.Sum,
				WalletCode = obj.WalletCode
			};
		}

		public static WalletPayment[] ToApiV2Dtos(this IEnumerable<DataContracts.WalletPayment> objs)
		{
			return objs.Select(ToApiV2Dto).ToArray();
		}

		/// <summary>
		/// Only UserId is carried over.
		/// </summary>
		public static LocalPayAdditionInfo ToApiV2Dto(this DataContracts.LocalPayAdditionInfo obj)
		{
			return new LocalPayAdditionInfo()
			{
				UserId = obj.UserId
			};
		}
	}
}
