/*
 * A counting semaphore for async code: WaitAsync completes at once while a slot is free, and
 * otherwise queues the caller; Release hands the slot to the oldest waiter, so waiters are served
 * in the order they arrived. AsyncLock is built on it with one slot.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelviLix.Framework
{
    public class AsyncSemaphore
    {
        private static readonly Task s_completed = Task.FromResult(true);
        private readonly Queue<TaskCompletionSource<bool>> m_waiters = new Queue<TaskCompletionSource<bool>>();
        private int m_currentCount;

        public AsyncSemaphore(int initialCount)
        {
            m_currentCount = initialCount;
        }

        public Task WaitAsync()
        {
            lock (m_waiters)
            {
                if (m_currentCount > 0)
                {
                    m_currentCount--;
                    return s_completed;
                }
                var waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                m_waiters.Enqueue(waiter);
                return waiter.Task;
            }
        }

        public void Release()
        {
            TaskCompletionSource<bool> toRelease = null;
            lock (m_waiters)
            {
                if (m_waiters.Count > 0)
                    toRelease = m_waiters.Dequeue();
                else
                    m_currentCount++;
            }
            toRelease?.SetResult(true);
        }
    }
}
