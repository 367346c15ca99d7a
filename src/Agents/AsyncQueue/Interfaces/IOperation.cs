/*
 * An operation that OperationsQueue runs on its worker thread and whose completion callers can
 * await.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Agents.AsyncQueue.Interfaces {
    public interface IOperation : ILongOperation {
        Task WaitUntilOperationIsDoneAsync();
        void ExecuteWith(CancellationToken cancellationToken);
    }
}
