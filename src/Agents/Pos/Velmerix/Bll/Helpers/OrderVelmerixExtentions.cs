/*
 * Converts between the local loyalty model (orders, guests, limits) and the POS API v2 contracts,
 * in both directions. Outbound, ToCheckinResult builds a check-in reply from an order by combining
 * the cheque footer, guest data, the bonus payment limit and any bonus payment. Inbound,
 * UpdateWith maps a POS order and its items into an OrderCashState and applies it to the local
 * order. TryUpdateGuestInOrder finds the POS guest through the repository, creating and saving one
 * if none is found, and checks that guest into the order when it differs. Every wallet code used
 * here is "bonus".
 */
namespace Agents.Pos.Velmerix.Bll.Helpers
{
	using System.Linq;

	using Agents.DomainSpecificTypes;
	using Cheques;
	using global::Pos.Api.v2.Contracts;
	using Core.Commands.DataContracts;
	using Core.DalInterfaces;
	using Core.Models;
	using Core.StoredItems;
	using Core.ValueObjects;
	using Operations.DTO;

	using Order = Core.Models.Order;
	using OrderItem = Core.Commands.DataContracts.OrderItem;
	using ProductLimit = Core.Commands.DataContracts.ProductLimit;
	using WalletPayment = global::Pos.Api.v2.Contracts.WalletPayment;

	public static class OrderVelmerixHelper
	{
		public static WalletPayment[] GetPayments(this Order order)
		{
			// A payment is reported only when PaymentId is set; the whole BonusPaymentSumm then
			// becomes one "bonus" wallet payment.
			if (!order.PaymentId.HasValue) {
				return new WalletPayment[0];
			}

			return new WalletPayment [] {
				new WalletPayment { Sum = order.BonusPaymentSumm, WalletCode = "bonus" }
			};
		}

		public static PaymentLimit GetBonusPaymentLimit(this Order order, Organization organization)
		{
			// Only the Absolute part of the computed limit is used, as the maximum; the minimum is
			// always zero.
			var limit = order.CalcBonusLimit(organization);

			return new PaymentLimit {
				WalletCode = "bonus",
				MinSum = 0m,
				MaxSum = limit.Absolute
			};
		}

		public static GuestSearchMethod ToSearchMethod(this GuestSearchAuthMethod guestCredentials)
		{
			// ByUserName and All both map to the All search, while Viewed, Binded and any other
			// scope give Empty.
			switch (guestCredentials.SearchScope)
			{
				case UserSearchScope.Phone:
					return GuestSearchMethod.Phone(guestCredentials.Credential);
				case UserSearchScope.Card:
					return GuestSearchMethod.Card(guestCredentials.Credential);
				case UserSearchScope.ByUserName:
					return GuestSearchMethod.All(guestCredentials.Credential);
				case UserSearchScope.Id:
					return GuestSearchMethod.ById(guestCredentials.Credential);
				case UserSearchScope.All:
					return GuestSearchMethod.All(guestCredentials.Credential);
				case UserSearchScope.Viewed:
				case UserSearchScope.Binded:
				default:
					return GuestSearchMethod.Empty;
			}
		}
		public static CheckinResult ToCheckinResult(this Order order, Organization organization, IFooterBuilder footerBuilder)
		{
			return new CheckinResult
			{
				ChequeFooter = footerBuilder.CreateFooterWith(order.Promocode),
				UserData = order.Guest?.ToUserData(),
				PaymentLimits = new[] { order.GetBonusPaymentLimit(organization) },
				Payments = order.GetPayments(),
				LoyaltyResult = null
			};
		}
		public static global::Pos.Api.v2.Contracts.UserData ToUserData(this Guest guest)
		{
			return new global::Pos.Api.v2.Contracts.UserData {
				Balances = new [] { new BalanceInfo { WalletCode = "bonus", Balance = guest.BonusBalance } },
				Birthday = guest.Birthday,
				FullName = guest.Name,
				GuestId = guest.Id,
				Hash = guest.Id.GetHashCode(),
				PhotoUrl = null
			};
		}

		public static OrderCashState ToOrderState(this global::Pos.Api.v2.Contracts.Order orderModel)
		{
			return new OrderCashState {
				CashierName = orderModel.CashierName,
				FiscalChequeNumber = orderModel.FiscalChequeNumber,
				GuestsCount = orderModel.GuestsCount,
				Number = orderModel.Number,
				OpenTime = orderModel.OpenTime,
				OrderId = orderModel.Id,
				RestarauntSectionName = orderModel.RestarauntSectionName,
				Sum = orderModel.Sum,
				SumAfterDiscount = orderModel.SumAfterDiscount,
				TableNumber = orderModel.TableNumber,
				WaiterName = orderModel.WaiterName,
				Items = orderModel.Items.Select(i => i.ToOrderItem()).ToArray()
			};
		}

		private static OrderItem ToOrderItem(this global::Pos.Api.v2.Contracts.OrderItem orderItemModel)
		{
			// The arguments are positional, so their order must match the OrderItem constructor's
			// parameter order.
			return new OrderItem(
				orderItemModel.Id,
				orderItemModel.ProductCode,
				orderItemModel.ProductName,
				orderItemModel.Amount,
				orderItemModel.Sum,
				orderItemModel.SumAfterDiscount,
				orderItemModel.Extracharge,
				orderItemModel.Discount,
				orderItemModel.Comment,
				orderItemModel.ProductCategory,
				orderItemModel.PrintTime
			);
		}

		public static ProductLimit[] ToProductLimits(this global::Pos.Api.v2.Contracts.ProductLimit[] limitModels)
		{
			return limitModels.Select(l => l.ToProductLimit()).ToArray();
		}

		public static ProductLimit ToProductLimit(this global::Pos.Api.v2.Contracts.ProductLimit limitModel)
		{
			return new ProductLimit
			{
				IsFullAmountLimit = limitModel.IsFullAmountLimit,
				ProductCode = limitModel.ProductCode,
				MaxBonusPayment = limitModel.MaxBonusPayment,
				MaxDiscount = limitModel.MaxDiscount
			};
		}

		public static Order UpdateWith(this Order order, global::Pos.Api.v2.Contracts.Order orderModel)
		{
			// The POS order is first flattened into an OrderCashState, and then the order's own
			// UpdateWith overload applies it; the same instance is returned for chaining.
			var orderState = orderModel.ToOrderState();
			order.UpdateWith(orderState);
			return order;
		}

		public static Guest GetOrCreate(this IGuestRepository repository, global::Pos.Api.v2.Contracts.UserData userData)
		{
			// The lookup uses the POS GuestId as a string id; a guest that is found is returned as
			// is, without copying any of the userData fields onto it.
			var guest = repository.GetOrNullBy(GuestSearchMethod.ById(userData.GuestId.ToString()));

			if (guest != null) {
				return guest;
			}

			var newGuest = new Guest(new GuestStoredItem {
				Birthday = userData.Birthday,
				BonusBalance = userData.Balances?.FirstOrDefault(b => b.WalletCode == "bonus")?.Balance ?? 0m,
				HasPhoto = !string.IsNullOrWhiteSpace(userData.PhotoUrl),
				Name = userData.FullName,
				LoginEntryId = userData.GuestId.ToString()
			});
			// The new guest is stored before it is returned, so a later lookup by the same id
			// finds it instead of creating a duplicate.
			repository.AddOrUpdate(newGuest);
			return newGuest;
		}

		public static Order TryUpdateGuestInOrder(this Order order, IGuestRepository repository, global::Pos.Api.v2.Contracts.UserData userData)
		{
			// Null userData leaves the order untouched.
			var guest = userData == null ? null : repository.GetOrCreate(userData);

			// Check-in happens only when the order has no guest or has a different one, so
			// repeating the call with the same guest does nothing.
			if (guest != null && order.Guest?.Id != guest.Id) {
				order.Checkin(guest, GuestSearchMethod.ById(guest.Id.ToString()));
			}

			return order;
		}
	}
}
