/*
 * Builds footer text for a promocode and a batched sub-request for an order's footer.
 */
namespace Agents.Pos.Velmerix.Bll.Cheques
{
	using System;
	using ApiV2.ApiClient.Batching;
	using Core.ValueObjects;

	public interface IFooterBuilder
	{
		string CreateFooterWith(Promocode promocode);
		ISubRequest<string[]> GetRequestChequeFooterSubRequest(Guid orderId);
	}
}
