/*
 * Runs a POS operation with its request and returns the operation's typed response.
 */
using Agents.Pos.Core.Commands.DataContracts;

namespace Agents.Pos.Core.Operations
{
    public interface IOperationExecutor
    {
		TResponse Do<TRequest, TResponse>(IPosOperation<TRequest, TResponse> operation, TRequest request);
	}
}
