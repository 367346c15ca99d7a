/*
 * Single-method contract for work that schedulers run repeatedly and report through a result.
 */
namespace Agents.TinyWorker
{
    public interface IJob
    {
        JobResult Do();
    }
}
