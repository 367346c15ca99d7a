/*
 * Mutable reset arguments: the order id and whether the precheque time is reset too.
 */
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class ResetArgs
    {
	    public Guid OrderId { get; set; }

	    public bool ResetPrechequeTime { get; set; }
    }
}
