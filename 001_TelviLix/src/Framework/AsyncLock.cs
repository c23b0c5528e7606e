/*
 * Gives async code a mutual-exclusion lock built on a one-slot semaphore. LockAsync returns a
 * Releaser, and disposing it frees the slot, so it suits a using block. Every LockAsync must be
 * matched by exactly one Dispose, or later callers wait forever.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace TelviLix.Framework
{
    public class AsyncLock
    {
        private readonly AsyncSemaphore m_semaphore;
        private readonly Task<Releaser> m_releaser;
        public AsyncLock()
        {
            m_semaphore = new AsyncSemaphore(1);
            // This completed task is reused whenever the slot is free at once, so uncontended
            // calls allocate nothing new.
            m_releaser = Task.FromResult(new Releaser(this));
        }
        public Task<Releaser> LockAsync()
        {
            var wait = m_semaphore.WaitAsync();
            // When the wait is still pending, the continuation builds a fresh Releaser as soon as
            // the slot is granted.
            return wait.IsCompleted
                ? m_releaser
                : wait.ContinueWith((_, state) => new Releaser((AsyncLock)state),
                    this, CancellationToken.None,
                    TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }
        public struct Releaser : IDisposable
        {
            private readonly AsyncLock m_toRelease;
            internal Releaser(AsyncLock toRelease) { m_toRelease = toRelease; }
            public void Dispose()
            {
                // A default Releaser holds null, so disposing it releases nothing.
                if (m_toRelease != null)
                    m_toRelease.m_semaphore.Release();
            }
        }
    }
}
