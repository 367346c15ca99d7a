/*
 * Marks a result that carries a settable cheque footer string.
 */
namespace Agents.Pos.Velmerix.Bll.Operations.DTO {

	public interface IHasFooter
	{
		string ChequeFooter { get; set; }
	}
}
