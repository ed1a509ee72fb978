/*
 * Hands items put into a queue to ExcuteEvent on background threads. Put enqueues under a lock on
 * the queue and pulses one waiter; each worker waits while the queue is empty, takes one item and
 * raises the event outside the lock. Start must be called to create the workers, and items put
 * before it simply wait in the queue. Dispose refuses further items and wakes every worker; the
 * workers drain what is left and then exit. With more than one thread, handlers may run
 * concurrently and finish out of order.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace zendavex.tool
{
    /// <summary>
    /// 非同步佇列: Put 放入的項目由背景執行緒依序交給 ExcuteEvent
    /// </summary>
    public class AsyncQueue<T> : IDisposable
    {
        public delegate void ExcuteHandler(T item);
        public event ExcuteHandler ExcuteEvent;

        readonly Queue<T> _queue = new Queue<T>();
        readonly int _threadCount;
        bool _disposed;

        /// <param name="threadCount">處理的執行緒數; 1 時依放入順序處理</param>
        public AsyncQueue(int threadCount)
        {
            // Counts below 1 become 1, so Start always creates at least one worker.
            _threadCount = threadCount < 1 ? 1 : threadCount;
        }

        public void Start()
        {
            // Each call to Start adds another set of threads; as background threads they do not
            // keep the process alive.
            for (int i = 0; i < _threadCount; i++)
            {
                Thread t = new Thread(Work);
                t.IsBackground = true;
                t.Start();
            }
        }

        public void Put(T item)
        {
            lock (_queue)
            {
                // Items put after Dispose are dropped silently.
                if (_disposed) return;
                _queue.Enqueue(item);
                Monitor.Pulse(_queue);
            }
        }

        /// <summary>
        /// 停止接收; 已放入的項目處理完後執行緒結束
        /// </summary>
        public void Dispose()
        {
            lock (_queue)
            {
                _disposed = true;
                // PulseAll wakes every waiting worker so each one sees _disposed.
                Monitor.PulseAll(_queue);
            }
        }

        private void Work()
        {
            while (true)
            {
                T item;
                lock (_queue)
                {
                    while (_queue.Count == 0 && !_disposed) Monitor.Wait(_queue);
                    // The queue can only be empty here after Dispose, so workers process all
                    // remaining items before exiting.
                    if (_queue.Count == 0) return;
                    item = _queue.Dequeue();
                }
                try
                {
                    // Copying the delegate keeps a handler removed between the null check and the
                    // call from causing a null call.
                    ExcuteHandler handler = ExcuteEvent;
                    // Handler exceptions are swallowed so one failing item does not end the worker
                    // thread.
                    if (handler != null) handler(item);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
