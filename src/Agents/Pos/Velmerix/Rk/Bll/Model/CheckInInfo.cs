/*
 * Plain record of a check-in with an id, an index, a token and an optional record date.
 */
using System;

namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    public class CheckInInfo
    {
        public long Id { get; set; }
        public long CheckInIndex { get; set; }
        public string Token { get; set; }
        public DateTime? RecordDate { get; set; }
    }
}
