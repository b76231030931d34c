using System;

namespace ValnoLio.Frameworks.Threading.ThreadPool
{
    /// <summary>A piece of queued work: takes its state, returns a result nobody waits for.</summary>
    public delegate object WorkItemCallback(object state);

    public interface IThreadPool
    {
        void QueueWorkItem(WorkItemCallback callback, object state);
    }

    /// <summary>
    /// Runs queued work on the process's pool threads; an exception of one item is swallowed so it
    /// cannot end the process (the work items log their own failures).
    /// </summary>
    public class CustomThreadPool : IThreadPool
    {
        public static readonly CustomThreadPool Instance = new CustomThreadPool();

        public void QueueWorkItem(WorkItemCallback callback, object state)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(s =>
            {
                try
                {
                    callback(s);
                }
                catch (Exception)
                {
                }
            }, state);
        }
    }
}
