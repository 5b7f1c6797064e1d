// Stand-in for the maker's Lorvolin.Common.AsyncFunc: runs executeFunc on a worker thread and calls
// back once when the derived class calls finallyAsyncMethod.
using System;
using System.Threading;
using Lorvolin.Common.DebugLog;

namespace Lorvolin.Common.AsyncFunc
{
    public abstract class CAsyncFunc
    {
        protected CDebugLog cDebLog = new CDebugLog();

        private Action completedCallback;
        private int running;

        protected abstract void executeFunc();

        /// <summary>
        /// Starts executeFunc on a worker thread. Returns false while an earlier run has not ended.
        /// </summary>
        public bool StartInvoke(Action callback, object owner)
        {
            if (Interlocked.CompareExchange(ref running, 1, 0) != 0)
            {
                cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "StartInvoke failed : already running for {0}.", owner);
                return false;
            }
            completedCallback = callback;
            Thread worker = new Thread(() =>
            {
                try
                {
                    executeFunc();
                }
                catch (Exception ex)
                {
                    cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "executeFunc failed : {0}", ex);
                    finallyAsyncMethod();
                }
            });
            worker.IsBackground = true;
            worker.Start();
            return true;
        }

        /// <summary>
        /// Ends the run and calls the callback; later calls in the same run do nothing.
        /// </summary>
        protected void finallyAsyncMethod()
        {
            Action callback = Interlocked.Exchange(ref completedCallback, null);
            if (callback == null)
                return;
            Interlocked.Exchange(ref running, 0);
            callback();
        }
    }
}
