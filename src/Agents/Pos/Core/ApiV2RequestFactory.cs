/*
 * Translates a sequence of order commands into one API v2 batch of subrequests for a single order.
 * CreateBatch walks the commands in order and appends subrequests as it goes, so batch order
 * follows command order. It expands the user-binding command itself and sends every other command
 * to CreateSubRequest for a one-to-one mapping. An unsupported command throws, and no batch is
 * returned for the whole sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core.Commands;
using Agents.Pos.ApiV2.ApiClient.Subrequests;

namespace Agents.Pos.Core
{
	public static class ApiV2RequestFactory
	{
		public static Batch CreateBatch(Guid orderId, IEnumerable<IOrderCommand> commands)
		{
			var batch = new Batch();

			foreach (var command in commands)
			{
				// Binding a user becomes two subrequests: authorization is added first, and the
				// handle its Add returns is passed to the bind subrequest, linking the bind to the
				// authorization's string result inside this batch.
				var asBindUserToOrderCommand = command as BindUserToOrderCommand;
				if (asBindUserToOrderCommand != null)
				{
					var authUserSubrequestResult = batch.Add<string>(new AuthorizeUserSubRequest(asBindUserToOrderCommand.Credential,asBindUserToOrderCommand.SearchScope), null);
					batch.Add(new BindOrderToUserSubRequest(orderId, authUserSubrequestResult));
				}
				else
				{
					var subRequest = CreateSubRequest(orderId, command);
					batch.Add(subRequest);
				}
			}

			return batch;
		}

		/// <summary>
		/// Tests the command's runtime type in a fixed order and returns the first match. Most
		/// branches use the orderId argument, but the CancelPay, ResetOrder and RefundBonusPayment
		/// branches take the order id from the command itself.
		/// </summary>
		private static ISubRequest CreateSubRequest(Guid orderId, IOrderCommand command)
		{
			if (command is AbortOrderCommand)
			{
				return new AbortOrderSubRequest(orderId);
			}
			var createCommand = command as CreateOrUpdateOrderCommand;
			if (createCommand != null)
			{
				return new CreateOrUpdateOrderSubRequest(createCommand.ToApiV2Dto(orderId));
			}
			var createOrUpdateProductLimitsCommand = command as CreateOrUpdateProductLimitsCommand;
			if (createOrUpdateProductLimitsCommand != null)
			{
				return new CreateOrUpdateProductLimitsSubRequest(orderId, createOrUpdateProductLimitsCommand.ProductLimits.ToApiV2Dtos());
			}
			var bindPromocodeToOrderCommand = command as BindPromocodeToOrderCommand;
			if (bindPromocodeToOrderCommand != null)
			{
				return new BindPromocodeToOrderSubRequest(bindPromocodeToOrderCommand.Promocode, orderId);
			}
			var setCloseTimeCommand = command as SetCloseTimeCommand;
			if (setCloseTimeCommand != null)
			{
				return new SetCloseTimeSubRequest(orderId, setCloseTimeCommand.CloseTime);
			}
			var setPrechequeTimeCommand = command as SetPrechequeTimeCommand;
			if (setPrechequeTimeCommand != null)
			{
				return new SetPrechequeTimeSubRequest(orderId, setPrechequeTimeCommand.PrechequeTime);
			}
			if (command is UnbindUserFromOrderCommand)
			{
				return new UnbindOrderFromUserSubRequest(orderId);
			}
			if (command is CloseCommand)
			{
				return new CloseOrderSubRequest(orderId);
			}
			if (command is CancelPayCommand)
			{
				var cancelPayCommand = (CancelPayCommand) command;
				return new CancelPaySubRequest(cancelPayCommand.OrderId, cancelPayCommand.TransactionId);
			}
			if (command is ResetOrderCommand)
			{
				return new ResetOrderSubRequest(command.OrderId);
			}
			if (command is RefundBonusPaymentCommand)
			{
				var doRefundCommand = (RefundBonusPaymentCommand)command;
				// The refund carries a single wallet entry with the fixed wallet code "bonus" and
				// the command's Sum.
				return new RefundSubRequest(new RefundArg(doRefundCommand.OrderId, doRefundCommand.TransactionId, new []
				{
					new global::Pos.Api.v2.Contracts.WalletRefund()
					{
						Sum = doRefundCommand.Sum,
						WalletCode = "bonus",
					}
				}, null));
			}
			if (command is SetSumForBonusesCommand)
			{
				var setSumForBonuses = (SetSumForBonusesCommand)command;
				// Sends one wallet entry under the same fixed "bonus" wallet code that the refund
				// uses.
				return new SetSumForBonusesSubRequest(orderId, new[] { new global::Pos.Api.v2.Contracts.WalletSumForBonus()
				{
					WalletCode = "bonus",
					Sum = setSumForBonuses.SumForBonuses
				} });
			}
			if (command is LocalPayCommand)
			{
				var localPayCommand = (LocalPayCommand)command;
				return new LocalPaySubRequest(orderId, localPayCommand.TransactionId, localPayCommand.Payments.ToApiV2Dtos(), localPayCommand.AdditionInfo.ToApiV2Dto());
			}
			// Reached for any type not matched above, including BindUserToOrderCommand, which is
			// handled only in CreateBatch.
			throw new InvalidOperationException("Command " + command.GetType().Name + " is not supported");
		}
	}
}
