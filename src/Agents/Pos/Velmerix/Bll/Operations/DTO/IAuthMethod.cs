/*
 * Supplies a batched auth sub-request that yields a string.
 */
namespace Agents.Pos.Velmerix.Bll.Operations.DTO {
	using ApiV2.ApiClient.Batching;

	public interface IAuthMethod {
		ISubRequest<string> GetAuthSubRequest();
	}
}
