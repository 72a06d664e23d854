/*
 * Runs a loop body over an integer range or a sequence on several threads. App settings choose
 * between the .NET task-parallel library and a custom pool of long-lived worker threads. Static
 * settings read at type initialization set the library and the thread count, and For and ForEach
 * check them on each call. On the custom path a pool is borrowed from a shared list, every worker
 * runs the same IPoolExecute object until no work is left, and the caller blocks until all workers
 * are idle. Exceptions thrown by the body are gathered and rethrown together as an
 * AggregateException once the loop ends.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace FenleLio.HPC
{
    /// <summary>
    /// Instances hold no loop state; the loop entry points are static, and Dispose is only an
    /// overridable hook.
    /// </summary>
    public class Parallel : IDisposable
    {
        /// <summary>
        /// Parallel delegate for using in for loop
        /// </summary>
        public delegate void ForLoopDelegate(int index);

        /// <summary>
        /// Parallel delegate for using in for each loop
        /// </summary>
        public delegate void ForEachLoopDelegate<T>(T item);

        /// <summary>
        /// Interface for implementing loop functions
        /// </summary>
        protected interface IPoolExecute
        {
            /// <summary>
            /// Implementations must be callable concurrently from every worker of a pool and must
            /// return once no work is left, since each worker calls this once per Run.
            /// </summary>
            void ExecuteUntilDone();
        }

        private enum WhichParallel
        {
            FenleLioParallel, SystemParallel
        }

        /// <summary>
        /// Reads the ParallelLibrary app setting; a missing, empty or unparsable value selects the
        /// custom pool. Enum.TryParse here is case-sensitive and also accepts numeric text, so "1"
        /// selects SystemParallel.
        /// </summary>
        private static WhichParallel GetCurrentParallel()
        {
            WhichParallel whichParallel = WhichParallel.FenleLioParallel;

            var parallelLibrary = ConfigurationManager.AppSettings["ParallelLibrary"];
            if (!string.IsNullOrEmpty(parallelLibrary))
            {
                // if we have not parsed well we are using parallel
                if (!Enum.TryParse(parallelLibrary, out whichParallel))
                {
                    whichParallel = WhichParallel.FenleLioParallel;
                }
            }

            return whichParallel;
        }

        /// <summary>
        /// A parsed nonzero ThreadsCount setting wins; zero, a missing value or non-numeric text
        /// falls back to the processor count. For example, on an 8-core machine with no setting
        /// this returns 8.
        /// </summary>
        private static int GetParallelThreads()
        {
            var codeChangeThreads = 0;
            var success = Int32.TryParse(ConfigurationManager.AppSettings["ThreadsCount"], out codeChangeThreads);
            if (success && codeChangeThreads != 0)
            {
                return codeChangeThreads;
            }
            return Environment.ProcessorCount;
        }
        /// <summary>
        /// A zero or unparsable ThreadsCount leaves MaxDegreeOfParallelism at the ParallelOptions
        /// default of -1, which means no limit for the task-parallel library.
        /// </summary>
        private static ParallelOptions GetParallelOptions()
        {
            var parallelOptions = new ParallelOptions();

            var codeChangeThreads = 0;
            var success = Int32.TryParse(ConfigurationManager.AppSettings["ThreadsCount"], out codeChangeThreads);
            if (success)
            {
                parallelOptions.MaxDegreeOfParallelism = (codeChangeThreads == 0) ? parallelOptions.MaxDegreeOfParallelism : codeChangeThreads;
            }

            return parallelOptions;
        }

        /// <summary>
        /// Shared list of every pool created. GetInstance locks on it while picking or adding a
        /// pool, so two concurrent callers never get the same free pool.
        /// </summary>
        private static volatile List<ParallelPool> _instances = new List<ParallelPool>();

        protected class ParallelPool : IDisposable
        {
            private System.Collections.Generic.List<WorkerThread> _workerThreads = null;
            private int _threadCount = Environment.ProcessorCount;
            private System.Collections.Generic.List<Exception> _exceptions = new System.Collections.Generic.List<Exception>();
            private bool _inUse = false;
            private Parallel.IPoolExecute? _execute = null;

            /// <summary>
            /// Reuses the first pool that is free and has exactly the requested thread count,
            /// otherwise creates and starts a new one; either way the pool is marked in use before
            /// the lock is released. Pools are never removed here, so the list grows by one pool
            /// per distinct count and per concurrent caller.
            /// </summary>
            public static Parallel.ParallelPool GetInstance(int threadCount)
            {
                lock (Parallel._instances)
                {
                    Parallel.ParallelPool? parallelPool = null;
                    foreach (var instance in Parallel._instances)
                    {
                        if (!instance._inUse && threadCount == instance._threadCount)
                        {
                            parallelPool = instance;
                            break;
                        }
                    }

                    if (parallelPool == null)
                    {
                        parallelPool = new Parallel.ParallelPool();
                        parallelPool._threadCount = threadCount;
                        parallelPool.Initialize();
                        Parallel._instances.Add(parallelPool);
                    }
                    parallelPool._inUse = true;

                    return parallelPool;
                }
            }
            /// <summary>
            /// Hands exec to every worker and blocks until all of them are idle again. ThreadIdle
            /// is reset before TaskWaiting is set so the waiting loop below cannot pass on the idle
            /// state left over from the previous run.
            /// </summary>
            public void Run(Parallel.IPoolExecute exec)
            {
                _execute = exec;

                for (int i = 0; i < _threadCount; i++)
                {
                    var workerThread = _workerThreads[i];

                    workerThread.ThreadIdle.Reset();
                    workerThread.TaskWaiting.Set();
                }

                for (int i = 0; i < _threadCount; i++)
                {
                    var workerThread = _workerThreads[i];

                    workerThread.ThreadIdle.WaitOne();
                }
                // Exceptions are copied and the shared list is cleared before the pool is marked
                // free, so the next borrower starts with an empty list. The throw comes last,
                // after the pool has been released.
                List<Exception> exceptions = null;
                if (_exceptions.Count != 0)
                {
                    exceptions = new List<Exception>(_exceptions);
                    _exceptions.Clear();
                }
                _execute = null;
                _inUse = false;
                if (exceptions != null)
                {
                    throw new AggregateException(exceptions);
                }
            }
            /// <summary>
            /// Loop of one worker: it sleeps on TaskWaiting, runs the shared executor, records any
            /// exception and signals idle. Waking with no executor set ends the thread, which is
            /// how Terminate stops it. An exception stops only this worker's share; the other
            /// workers keep draining the remaining items.
            /// </summary>
            private void RunWorkerThread(object threadIndex)
            {
                var workerThread = _workerThreads[(int)threadIndex];
                while (true)
                {
                    workerThread.TaskWaiting.WaitOne();
                    if (_execute == null)
                    {
                        return;
                    }

                    try
                    {
                        _execute.ExecuteUntilDone();
                    }
                    catch (Exception e)
                    {
                        // Several workers can fail at once, so adding to the shared list is done
                        // under a lock.
                        lock (_exceptions)
                        {
                            _exceptions.Add(e);
                        }
                    }

                    workerThread.ThreadIdle.Set();
                }
            }

            private void Initialize()
            {
                _workerThreads = new List<WorkerThread>();

                for (int i = 0; i < _threadCount; i++)
                {
                    var workerThread = new WorkerThread();

                    // Background threads do not keep the process alive at exit. The index passed
                    // to Start lets each worker find its own WorkerThread entry.
                    workerThread.Thread = new Thread(RunWorkerThread);
                    workerThread.Thread.Name = "worker " + i;
                    _workerThreads.Add(workerThread);
                    workerThread.Thread.IsBackground = true;
                    workerThread.Thread.Start(i);
                }
            }
            /// <summary>
            /// Wakes each worker while no executor is set so that it returns, then joins it and
            /// closes its events.
            /// </summary>
            private void Terminate()
            {
                int threadCount = _workerThreads.Count;
                for (int i = 0; i < threadCount; i++)
                {
                    _workerThreads[i].Terminate();
                }
            }
            /// <summary>
            /// Closes each worker's events and empties the list.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    foreach (var wt in _workerThreads)
                    {
                        wt.Dispose();
                    }

                    _workerThreads.Clear();
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        protected sealed class ParallelFor : Parallel.IPoolExecute
        {
            private ForLoopDelegate _forLoopFunc;
            private int _currentJobIndex;
            private int _stopIndex;

            public ParallelFor(int start, int stop, ForLoopDelegate loopBody)
            {
                // -1 since we are guaranteed to be calling Interlocked.Increment exactly once before
                // we execute a task.
                _currentJobIndex = start - 1;
                _stopIndex = stop;
                _forLoopFunc = loopBody;
            }

            /// <summary>
            /// Each worker claims the next index with an atomic increment, so every index in
            /// [start, stop) runs exactly once across all workers. For start 0 and stop 3 the
            /// increments return 0, 1 and 2, then 3, which stops. If start &gt;= stop, the first
            /// increment already reaches stop and nothing runs.
            /// </summary>
            public void ExecuteUntilDone()
            {
                while (true)
                {
                    int resultCount = Interlocked.Increment(ref _currentJobIndex);
                    if (resultCount >= _stopIndex)
                    {
                        return;
                    }
                    _forLoopFunc(resultCount);
                }
            }
        }
        protected sealed class ParallelForEach<T> : Parallel.IPoolExecute
        {
            private ForEachLoopDelegate<T> _forEachLoopFunc;
            private IEnumerator<T> _enumerator;

            public ParallelForEach(IEnumerator<T> enumerator, ForEachLoopDelegate<T> loopFunc)
            {
                _enumerator = enumerator;
                _forEachLoopFunc = loopFunc;
            }

            /// <summary>
            /// MoveNext and Current are read together under the lock, so two workers never get the
            /// same item and none is skipped. The body runs outside the lock, so items are
            /// processed concurrently and in no fixed order.
            /// </summary>
            public void ExecuteUntilDone()
            {
                T value;
                value = default;
                while (true)
                {
                    lock (_enumerator)
                    {
                        if (!_enumerator.MoveNext())
                        {
                            break;
                        }
                        value = _enumerator.Current;
                    }
                    _forEachLoopFunc(value);
                }
            }
        }

        /// <summary>
        /// Pair of signals per worker: TaskWaiting wakes it for one run, and ThreadIdle reports
        /// when it has finished.
        /// </summary>
        private sealed class WorkerThread : IDisposable
        {
            private Thread? _thread;
            private AutoResetEvent? _taskWaiting;
            private ManualResetEvent? _threadIdle;

            public WorkerThread()
            {
                // The auto-reset event starts unsignaled and clears itself after releasing the
                // worker, giving one pass per Set. ThreadIdle starts signaled because a new worker
                // has nothing to do.
                _taskWaiting = new AutoResetEvent(false);
                _threadIdle = new ManualResetEvent(true);
            }

            public Thread? Thread
            {
                get
                {
                    return (_thread);
                }
                set
                {
                    _thread = value;
                }
            }
            public AutoResetEvent TaskWaiting
            {
                get
                {
                    return _taskWaiting;
                }
            }
            public ManualResetEvent ThreadIdle
            {
                get
                {
                    return _threadIdle;
                }
            }

            public void Terminate()
            {
                _taskWaiting!.Set();
                _thread!.Join();
                _taskWaiting.Close();
                _threadIdle!.Close();
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_taskWaiting != null)
                    {
                        _taskWaiting.Close();
                        _taskWaiting = null!;
                    }

                    if (_threadIdle != null)
                    {
                        _threadIdle.Close();
                        _threadIdle = null!;
                    }
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// These static fields are initialized in textual order from app settings when the type is
        /// first used. Later setting changes take effect only through UpdateParallelType or the
        /// property setters below.
        /// </summary>
        private static ParallelOptions _parallelOptions = GetParallelOptions();
        private static WhichParallel _whichParallel = GetCurrentParallel();
        private static object _lockObject = new object();
        private static int _threadCount = GetParallelThreads();

        /// <summary>
        /// Re-reads both settings and drops the list of pools, so later calls create fresh pools
        /// sized by the new thread count.
        /// </summary>
        public static void UpdateParallelType()
        {
            _lockObject = new object();
            _threadCount = Environment.ProcessorCount;
            _instances.Clear();
            _parallelOptions = GetParallelOptions();
            _whichParallel = GetCurrentParallel();
            _threadCount = GetParallelThreads();
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs loopBody for each index from start up to but not including stop. With a thread
        /// count of 1 the custom path runs inline on the caller in ascending order, and exceptions
        /// propagate unwrapped; on the other paths they arrive wrapped in an AggregateException.
        /// </summary>
        public static void For(int start, int stop, ForLoopDelegate loopBody)
        {
            if (WhichParallel.SystemParallel == _whichParallel)
            {
                System.Threading.Tasks.Parallel.For(start, stop, _parallelOptions, i =>
                {
                    loopBody(i);
                }
                );
            }
            else
            {
                if (_threadCount == 1)
                {
                    for (int i = start; i < stop; i++)
                    {
                        loopBody(i);
                    }
                    return;
                }

                var pool = Parallel.ParallelPool.GetInstance(_threadCount);

                var exec = new Parallel.ParallelFor(start, stop, loopBody);
                pool.Run(exec);
            }
        }

        /// <summary>
        /// Makes the same choice as For, over a sequence. On the custom path the workers share one
        /// enumerator taken from items, and with a single thread the items run in sequence order on
        /// the caller.
        /// </summary>
        public static void ForEach<T>(IEnumerable<T> items, ForEachLoopDelegate<T> loopBody)
        {
            if (WhichParallel.SystemParallel == _whichParallel)
            {
                System.Threading.Tasks.Parallel.ForEach(items,_parallelOptions, i =>
                {
                    loopBody(i);
                }
                );
                return;
            }

            if (_threadCount == 1)
            {
                foreach (var item in items)
                {
                    loopBody(item);
                }
            }
            else
            {
                var pool = Parallel.ParallelPool.GetInstance(_threadCount);

                var exec = new Parallel.ParallelForEach<T>(items.GetEnumerator(), loopBody);
                pool.Run(exec);
            }
        }
        /// <summary>
        /// Get/Set Threads count. Note: when executing then changes have no effect
        /// </summary>
        static public int ThreadsCount
        {
            get
            {
                // Under the task-parallel library this can return -1, the unlimited default,
                // rather than a thread count.
                if (WhichParallel.SystemParallel == _whichParallel)
                {
                    return _parallelOptions.MaxDegreeOfParallelism;
                }
                return _threadCount;
            }
            // Zero means the processor count. Under the task-parallel library the shared options
            // object is changed in place, so any ParallelOptions reference handed out earlier sees
            // the change.
            set
            {
                lock (_lockObject)
                {
                    if (WhichParallel.FenleLioParallel == _whichParallel)
                    {
                        _threadCount = (value == 0) ? Environment.ProcessorCount : value;
                    }
                    else if (WhichParallel.SystemParallel == _whichParallel)
                    {
                        _parallelOptions.MaxDegreeOfParallelism = (value == 0) ? Environment.ProcessorCount : value;
                    }
                }
            }
        }

        static public ParallelOptions ParallelOptions
        {
            get
            {
                return _parallelOptions;
            }
            // A null value is ignored and the current options are kept.
            set
            {
                lock (_lockObject)
                {
                    _parallelOptions = value ?? _parallelOptions;
                }
            }
        }
    }
}
