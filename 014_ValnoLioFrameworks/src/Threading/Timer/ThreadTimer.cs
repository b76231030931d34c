/*
 * A timer that owns one background thread per Start: the thread sleeps Interval milliseconds,
 * calls the Tick handlers if still active, and loops. Stop and Abort only clear the active flag,
 * so the thread ends after its current sleep or tick rather than at once, and handlers run on that
 * thread, not the caller's.
 */
using System;
using System.Threading;

namespace ValnoLio.Frameworks.Threading.Timer
{
    public class TickEventEventArgs : EventArgs
    {
    }

    public delegate void TickEventHandler(object sender, TickEventEventArgs e);

    public interface ITimer
    {
        event TickEventHandler Tick;
        bool IsActive { get; }
        int Interval { get; set; }
        void Start();
        void Stop();
        void Abort();
    }

    /// <summary>
    /// Raises Tick every Interval milliseconds on a background thread of its own, one tick at a
    /// time, from Start until Stop or Abort (both may be called from inside a tick).
    /// </summary>
    public class ThreadTimer : ITimer
    {
        private Thread thread;
        /// <summary>
        /// Volatile so the loop on the timer thread sees a Stop made on another thread without
        /// taking a lock.
        /// </summary>
        private volatile bool active;

        public ThreadTimer() : this(1000)
        {
        }

        public ThreadTimer(int interval)
        {
            Interval = interval;
        }

        public event TickEventHandler Tick;

        public bool IsActive { get { return active; } }

        public int Interval { get; set; }

        public void Start()
        {
            lock (this)
            {
                if (active)
                {
                    return;
                }
                active = true;
                // The thread is passed itself; a thread from an earlier Start compares that with
                // the field and quits once a restart has replaced it, so Stop then Start within
                // one sleep never leaves two threads ticking.
                thread = new Thread(Run) { IsBackground = true };
                thread.Start(thread);
            }
        }

        public void Stop()
        {
            active = false;
        }

        public void Abort()
        {
            Stop();
        }

        private void Run(object self)
        {
            while (active && thread == self)
            {
                // Interval is read on every pass, so a change applies from the next sleep; the
                // first tick comes one Interval after Start.
                Thread.Sleep(Interval);
                // Copying the handler first means one removed concurrently cannot turn null
                // between the check and the call.
                TickEventHandler tick = Tick;
                if (active && thread == self && tick != null)
                {
                    tick(this, new TickEventEventArgs());
                }
            }
        }
    }
}
