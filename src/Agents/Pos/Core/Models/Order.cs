/*
 * Models a point-of-sale order as a mutable wrapper over an OrderStoredItem, where each
 * state-changing method both edits the stored item and queues an IOrderCommand describing the
 * change. Callers drain those commands with DequeueCommands, in the order they were queued. Most
 * mutators return the same Order, so calls can be chained. They compare incoming data with the
 * stored state first and return without queueing anything when nothing differs. The guest is held
 * as a Guest object and copied back into the stored item whenever StoredItem is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Core.Commands;
using Agents.Pos.Core.Commands.DataContracts;
using Agents.Pos.Core.StoredItems;
using Agents.Pos.Core.ValueObjects;
using PaymentOperation = Agents.Pos.Core.ValueObjects.PaymentOperation;

namespace Agents.Pos.Core.Models
{
    public sealed class Order
    {
        private readonly OrderStoredItem storedItem;

        public Guid Id => Guid.Parse(StoredItem.Id);
        public string OrganizationExternalId => StoredItem.OrganiationExternalId;
        public Guid? PaymentId => StoredItem.PaymentOperation?.PaymentId;
        public Guest Guest { get; private set; }
        public Promocode Promocode => new Promocode(StoredItem.Promocode);
        public GuestSearchMethod? CheckinType => StoredItem.CheckinType;
        public OrderCashState CashState => StoredItem.CashState;
        public bool HasUpdates => StoredItem.HasUpdates;
        public DateTimeOffset? CloseTime => StoredItem.CloseTime;
        public bool IsLocalOnly => StoredItem.IsLocalOnly;
        public decimal BonusPaymentSumm => StoredItem.BonusPaymentSumm;

        /// <summary>
        /// Every read writes the current Guest's stored form back into the item, so the stored
        /// guest always mirrors the Guest property at the moment it is read.
        /// </summary>
        public OrderStoredItem StoredItem
        {
            get
            {
                storedItem.Guest = Guest?.StoredGuest;
                return storedItem;
            }
        }

        private List<IOrderCommand> CommandsBuffer { get; } = new List<IOrderCommand>();

        /// <summary>
        /// The constructor fills in a missing cash state and product-limit array, so later code can
        /// read CashState.Items and ProductLimits without null checks.
        /// </summary>
        public Order(OrderStoredItem storedItem)
        {
            this.storedItem = storedItem;
            Guest = storedItem.Guest == null ? null : new Guest(storedItem.Guest);

            storedItem.CashState = storedItem.CashState ?? new OrderCashState();
            storedItem.ProductLimits = storedItem.ProductLimits ?? new ProductLimit[]{};
        }

        /// <summary>
        /// Builds one bonus parameter per cash item and lets BonusLimitCalculator combine them with
        /// the guest and organization settings.
        /// </summary>
        public BonusLimit CalcBonusLimit(Organization organization)
        {
            if (Guest == null)
            {
                return BonusLimit.Fail(BonusLimitResult.OrderHasNoUser);
            }

            if (StoredItem.ProductLimits == null)
            {
                return BonusLimit.Fail(BonusLimitResult.OrderHasNoProductLimits);
            }

            var parameters = new List<ItemBonusParameter>();
            foreach (var item in CashState.Items)
            {
                var productLimit = StoredItem.ProductLimits.FirstOrDefault(p => p.ProductCode == item.ProductCode);
                // An item with no matching product limit gets a factor of 1.
                var productLimitProcentage = productLimit?.MaxBonusPayment ?? decimal.One;
                decimal bonusLimitProcentage;
                // A MaxBonusPayment above 1 is treated as an amount and turned into a share of the
                // item sum, e.g. 150 on a 600 item gives 0.25. A zero-sum item gets 0, which
                // avoids a division by zero. A value of 1 or less is used as the share directly.
                if (productLimitProcentage > decimal.One)
                    bonusLimitProcentage = item.Sum == decimal.Zero ? decimal.Zero : productLimitProcentage / item.Sum;
                else
                    bonusLimitProcentage = productLimitProcentage;

                parameters.Add(new ItemBonusParameter(item.Sum, bonusLimitProcentage, item.Discount));
            }

            return new BonusLimitCalculator(organization).CalculateLimit(Guest,
                new OrderBonusParameters(parameters.ToArray()));
        }

        /// <summary>
        /// Returns a snapshot of the buffer and then empties it, so each command is handed out
        /// once.
        /// </summary>
        public IEnumerable<IOrderCommand> DequeueCommands()
        {
            var commands = CommandsBuffer.ToList();
            CommandsBuffer.Clear();
            return commands;
        }

        /// <summary>
        /// An empty promocode is ignored.
        /// </summary>
        public Order BindPromocode(Promocode promocode)
        {
            if (!promocode.IsEmpty)
            {
                StoredItem.Promocode = promocode.PrintableValue;
                Enqueue(new BindPromocodeToOrderCommand(Promocode.PrintableValue, Id));
            }

            return this;
        }

        public Order Close(DateTimeOffset timestamp, decimal summForBonuses)
        {
            // Closing again with the same timestamp does nothing, so no duplicate close commands
            // are queued.
            if (CloseTime == timestamp)
                return this;

            StoredItem.SumForBonuses = summForBonuses;
            // Only the DateTime part of the timestamp is stored, so the offset is dropped.
            StoredItem.CloseTime = timestamp.DateTime;
            // Queues three commands: the bonus sum, then the close time, then the close itself.
            Enqueue(new SetSumForBonusesCommand(Id, summForBonuses));
            Enqueue(new SetCloseTimeCommand(Id, timestamp));
            Enqueue(new CloseCommand(Id));
            Finish();

            return this;
        }

        public Order SetPrechequeTime(DateTimeOffset? timestamp)
        {
            if (StoredItem.PrechequeTime == timestamp)
                return this;

            // A null timestamp never clears an existing precheque time.
            if (!timestamp.HasValue)
                return this;
            
            // Stored as local time, while the queued command carries the original offset value.
            StoredItem.PrechequeTime = timestamp.Value.LocalDateTime;
            Enqueue(new SetPrechequeTimeCommand(Id, timestamp.Value));

            return this;
        }

        public Order UpdateWith(OrderCashState info)
        {
            // A similar cash state queues nothing. Otherwise the command carries the new state,
            // which then replaces the stored one.
            if (CashState.IsSimilarTo(info))
            {
                return this;
            }

            Enqueue(new CreateOrUpdateOrderCommand(info));
            StoredItem.CashState = info;
            return this;
        }

        public Order UpdateProductLimits(ProductLimit[] newLimits)
        {
            if (!HasChanged(newLimits))
            {
                return this;
            }

            // The already-paid check runs only once the limits really differ, so resending
            // identical limits after a bonus payment does not throw.
            ThrowIfBonusesAlreadyPaid();
            // Stores a copy, so later changes to the caller's array do not reach the stored
            // limits.
            StoredItem.ProductLimits = newLimits.ToArray();
            Enqueue(new CreateOrUpdateProductLimitsCommand(Id, StoredItem.ProductLimits.ToArray()));
            return this;
        }

        public Order SetCashPayment(decimal summ)
        {
            return this;
        }

        public Order PayLocalWithBonuses(Payment payment, Organization organization)
        {
            // The limit is computed before the checks. The already-paid rule is checked first,
            // then the limit result, then whether the payment exceeds the limit's absolute amount.
            var bonusLimit = CalcBonusLimit(organization);
            ThrowIfBonusesAlreadyPaid();
            bonusLimit.ThrowIfFailed("Оплата бонусами");
            ThrowIfPaymentSummIncreased(bonusLimit, payment);

            // The guest's balance is reduced and the paid sum recorded before the command is
            // queued. A fresh payment id is created for this payment.
            Guest.SpendBonusBalance(payment.Summ);
            StoredItem.BonusPaymentSumm = payment.Summ;
            StoredItem.PaymentOperation = new PaymentOperation(payment, Guid.NewGuid());

            Enqueue(LocalPayCommand.CreateForBonusPayment(Id, StoredItem.PaymentOperation.PaymentId, payment.Summ,
                new LocalPayAdditionInfo
                {
                    UserId = Guid.Parse(StoredItem.Guest.LoginEntryId)
                }));
            return this;
        }

        public Order Checkin(Guest guest, GuestSearchMethod guestSearchMethod, bool? byTrackNumber = null)
        {
            if (guest.IsRemoved)
                throw new BusinessException("Привязка пользователя", "Гость был заблокирован. Считайте что такого гостя нету!");

            // If the current guest already matches the search method, nothing changes.
            if (Guest?.Is(guestSearchMethod) ?? false)
                return this;

            StoredItem.CheckinType = guestSearchMethod;

            // A previous guest is unbound before the new one is bound, in that command order.
            if (Guest != null)
                Enqueue(new UnbindUserFromOrderCommand(Id));

            Enqueue(new BindUserToOrderCommand(Id, guestSearchMethod, byTrackNumber));
            Guest = guest;
            return this;
        }

        public Order Unbind()
        {
            // Clears the stored check-in type, guest and promocode. An unbind command is queued
            // only if a guest was attached.
            StoredItem.CheckinType = null;
            StoredItem.Guest = null;
            StoredItem.Promocode = null;

            if (Guest != null)
                Enqueue(new UnbindUserFromOrderCommand(Id));

            Guest = null;
            return this;
        }

        public Order Refund()
        {
            // The id and sum are read before TryCancelPayment clears them, since the refund
            // command needs the old values.
            var paymentId = PaymentId;
            var paymentSumm = BonusPaymentSumm;

            if (paymentId.HasValue && TryCancelPayment())
                Enqueue(new RefundBonusPaymentCommand(Id, paymentId.Value, paymentSumm));

            return this;
        }

        public Order CancelPay()
        {
            var paymentId = PaymentId;

            // Queues a cancel command only when a payment exists and a guest was present to cancel
            // it against.
            if (paymentId.HasValue && TryCancelPayment())
                Enqueue(new CancelPayCommand(Id, paymentId.Value));

            return this;
        }

        public void Notify()
        {
            StoredItem.HasUpdates = true;
        }

        public Order Abort()
        {
            Enqueue(new AbortOrderCommand(Id));
            Finish();

            return this;
        }

        /// <summary>
        /// Clears any bonus payment and the guest, then queues the reset and stamps the finish
        /// time. The result of TryCancelPayment is not used.
        /// </summary>
        public Order Reset()
        {
            TryCancelPayment();
            storedItem.GuestId = null;
            storedItem.Guest = null;
            Guest = null;

            Enqueue(new ResetOrderCommand(Id));
            Finish();

            return this;
        }

        /// <summary>
        /// Reports a change when the counts differ, or when any new limit's product code is missing
        /// from the stored limits or its values differ.
        /// </summary>
        private bool HasChanged(ProductLimit[] productLimits)
        {
            if (productLimits.Length != StoredItem.ProductLimits.Length)
            {
                return true;
            }

            foreach (var newLimit in productLimits)
            {
                var limit = StoredItem.ProductLimits.FirstOrDefault(p => p.ProductCode == newLimit.ProductCode);
                if (limit == null) // this is new limit
                {
                    return true;
                }

                if (!limit.IsSimilarTo(newLimit))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the machine's local clock.
        /// </summary>
        private void Finish()
        {
            StoredItem.FinishTime = DateTime.Now;
        }

        /// <summary>
        /// Without a guest nothing is changed and false is returned. Otherwise any paid bonus sum
        /// goes back to the guest's balance and is zeroed, and the payment operation is cleared.
        /// </summary>
        private bool TryCancelPayment()
        {
            if (Guest == null)
                return false;

            if (BonusPaymentSumm != decimal.Zero)
            {
                Guest.CancelBonusPayment(BonusPaymentSumm);
                StoredItem.BonusPaymentSumm = decimal.Zero;
            }

            storedItem.PaymentOperation = null;
            return true;
        }

        private static void ThrowIfPaymentSummIncreased(BonusLimit limit, Payment payment)
        {
            if (limit == null) throw new ArgumentNullException("limit");
            if (payment == null) throw new ArgumentNullException("payment");
            // Throws when the payment is larger than the absolute bonus limit. A payment equal to
            // the limit passes.
            if (payment.Summ > limit.Absolute)
                throw new BusinessException("Оплата бонусами",
                    "Невозможно оплатить, так как превышен максимальный процент по бонусам");
        }

        private void ThrowIfBonusesAlreadyPaid()
        {
            // Any positive bonus sum already recorded blocks a second bonus payment and any change
            // to product limits.
            if (StoredItem.BonusPaymentSumm > decimal.Zero)
                throw new BusinessException("Оплата бонуcами", "Невозможно оплатить, так как оплата уже произведена");
        }

        private void Enqueue(IOrderCommand command)
        {
            CommandsBuffer.Add(command);
        }
    }
}
