using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Velmerix.Rk.Dal.Repositories
{
    public partial class OrderPositionInfoRepository
    {
        private readonly string sqlUpdatePrechequeCheckPositions = "update order_positions set precheque_checked = @precheque_checked where upper(order_guid) = upper(@guid) and uni in ({0})";
        private readonly string sqlUpdateChequeCheckPositions = "update order_positions set cheque_checked = @cheque_checked where upper(order_guid) = upper(@guid) and uni in ({0})";

        public void PrechequeCheckPositions(string orderGuid, int[] uniList, bool isPrechequeChecked)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(PrechequeCheckPositions)))
            {
                rk6Repo.Database.ExecuteSqlCommand(string.Format(sqlUpdatePrechequeCheckPositions, string.Join(",", uniList.Select(u => u.ToString()))),
                    new SqliteParameter("precheque_checked", isPrechequeChecked),
                    new SqliteParameter("guid", orderGuid));
            }
        }

        public void ChequeCheckPositions(string orderGuid, int[] uniList, bool isChequeChecked)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(ChequeCheckPositions)))
            {
                rk6Repo.Database.ExecuteSqlCommand(string.Format(sqlUpdateChequeCheckPositions, string.Join(",", uniList.Select(u => u.ToString()))),
                    new SqliteParameter("cheque_checked", isChequeChecked),
                    new SqliteParameter("guid", orderGuid));
            }
        }
    }
}
