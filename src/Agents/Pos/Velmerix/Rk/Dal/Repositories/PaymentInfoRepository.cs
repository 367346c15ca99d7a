/*
 * Stores payment records in SQLite through EF Core, opening and disposing a context from the
 * factory on every call, so results come back untracked. Reads and raw SQL statements select
 * payments by order or cheque key, compared case-insensitively. ChangeChequeGuid moves a group of
 * payments to another cheque without loading them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Velmerix.Rk.Dal.Repositories
{
    public class PaymentInfoRepository : IPaymentInfoRepository
    {
        private readonly DbContextFactory dataContextFactory;

        private readonly string sqlRemoveByOrderGuid = "delete from payments where upper(order_guid) = upper(@guid)";
        private readonly string sqlChangeChequeGuid = "update payments set cheque_guid = @guid where upper(order_guid) = upper(@order_guid) and upper(fr_code) = upper(@fr_guid)";
        private readonly string sqlRemoveByChequeGuid = "delete from payments where upper(cheque_guid) = upper(@guid)";

        public PaymentInfoRepository(DbContextFactory dataContextFactory)
        {
            this.dataContextFactory = dataContextFactory;
        }

        public PaymentInfo Get(long id)
        {
            using (var db = dataContextFactory.Create(nameof(Get))) return db.Payments.Find(id);
        }

        public IList<PaymentInfo> GetByOrderGuid(string orderGuid)
        {
            // The column is upper-cased in SQL and the argument in .NET. A null argument passes
            // through as null, and no match gives an empty list.
            using (var db = dataContextFactory.Create(nameof(GetByOrderGuid)))
                return db.Payments.Where(e => e.OrderGuid.ToUpper() == (orderGuid == null ? null : orderGuid.ToUpperInvariant())).ToList();
        }

        public IList<PaymentInfo> GetByChequeGuid(string chequeGuid)
        {
            using (var db = dataContextFactory.Create(nameof(GetByChequeGuid)))
                return db.Payments.Where(e => e.ChequeGuid.ToUpper() == (chequeGuid == null ? null : chequeGuid.ToUpperInvariant())).ToList();
        }

        public void Save(PaymentInfo payment)
        {
            using (var db = dataContextFactory.Create(nameof(Save)))
            {
                // Find tells an insert from an update by looking up the caller's Id.
                var existentPayment = db.Payments.Find(payment.Id);
                if (existentPayment == null)
                {
                    db.Payments.Add(payment);
                }
                else
                {
                    // Detach the row Find loaded so Update can track the caller's instance under
                    // the same key without a duplicate-key conflict.
                    db.Entry(existentPayment).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                    db.Payments.Update(payment);
                }
                db.SaveChanges();
            }
        }

        public void SavePayments(IEnumerable<PaymentInfo> payments)
        {
            using (var db = dataContextFactory.Create(nameof(SavePayments)))
            using (var trans = db.Database.BeginTransaction())
            {
                foreach (var payment in payments)
                {
                    // Id alone decides the branch: a positive Id updates that row, and 0 or below
                    // inserts a new one.
                    if (payment.Id > 0)
                    {
                        db.Payments.Update(payment);
                    }
                    else
                    {
                        db.Payments.Add(payment);
                    }
                }
                // One transaction covers the whole batch. An exception before Commit leaves it
                // uncommitted, and disposal rolls it back.
                db.SaveChanges(true);
                trans.Commit();
            }
        }

        public void Remove(PaymentInfo payment)
        {
            using (var db = dataContextFactory.Create(nameof(Remove)))
            {
                // Deletes by the instance's key; a key with no row makes SaveChanges throw
                // DbUpdateConcurrencyException.
                db.Payments.Remove(payment);
                db.SaveChanges();
            }
        }

        public void Remove(long id)
        {
            using (var db = dataContextFactory.Create(nameof(Remove)))
            {
                var entity = db.Payments.Find(id);
                // A missing id is ignored without a write.
                if (entity == null) return;
                db.Payments.Remove(entity);
                db.SaveChanges();
            }
        }

        public void RemoveByOrderGuid(string orderGuid)
        {
            using (var db = dataContextFactory.Create(nameof(RemoveByOrderGuid)))
            {
                // Runs at once with no SaveChanges, and zero affected rows is not an error.
                db.Database.ExecuteSqlCommand(sqlRemoveByOrderGuid, new SqliteParameter("guid", orderGuid));
            }
        }

        public void RemoveByChequeGuid(string chequeGuid)
        {
            using (var db = dataContextFactory.Create(nameof(RemoveByChequeGuid)))
            {
                db.Database.ExecuteSqlCommand(sqlRemoveByChequeGuid, new SqliteParameter("guid", chequeGuid));
            }
        }

        public void ChangeChequeGuid(string orderGuid, string frGuid, string chequeGuid)
        {
            using (var db = dataContextFactory.Create(nameof(ChangeChequeGuid)))
            {
                // The parameters are bound by name to the placeholders in sqlChangeChequeGuid, so
                // their order here does not matter. For example, orderGuid "a1" and frGuid "x"
                // move every payment of order A1 with fr_code X to chequeGuid.
                db.Database.ExecuteSqlCommand(sqlChangeChequeGuid,
                    new SqliteParameter("guid", chequeGuid),
                    new SqliteParameter("order_guid", orderGuid),
                    new SqliteParameter("fr_guid", frGuid));
            }
        }
    }
}
