/*
 * Contract for acquiring a disposable lock on a named resource.
 */
using System;
using System.Threading.Tasks;

namespace Module.Pos.Locks.InternalLocks
{
    public interface IInternalLockFactory
    {
        Task<IDisposable> AcquireLockAsync(string resource);
    }
}
