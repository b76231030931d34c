/*
 * WorkItemMonitor is a singleton that runs a periodic check of client work. Settings arrive
 * through write-only properties and must be set before Star. Star copies them into
 * PanoramaProviderService's static fields, attaches the tick handler and starts the timer with an
 * interval of recoverTime minutes. Each tick calls PanoramaProviderService.GetAllClientWorkItem
 * under a static lock. Stop detaches the handler and stops the timer.
 */
using System.Threading;
using ValnoLio.Frameworks.Data;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Commons;
using ValnoLio.Model.Business.Panorama.Wcf.Services;
using System.ServiceModel;
using ValnoLio.Model.Business.Panorama;
namespace ValnoLio.Model.Business.Panorama.Wcf.ServiceHosts
{
    /// <summary>
    /// WCF服务类(工作项监控)
    /// </summary>
    public class WorkItemMonitor
    {
        public static WorkItemMonitor GetInstance
        {
            get
            {
                return instance;
            }
        }
        public bool IsActive
        {
            get
            {
                return this.timer.IsActive;
            }
        }

        /// <summary>
        /// Write-only; the value takes effect only when Star copies it to PanoramaProviderService.
        /// </summary>
        public int SetMaxHandlerNumber
        {
            set
            {
                this.maxHandlerNumber = value;
            }
        }
        public int SetRecoverTime
        {
            set
            {
                // Zero becomes one minute, so the timer interval cannot be zero this way; negative
                // values pass through unchanged.
                if (value == 0)
                {
                    this.recoverTime = 1;
                }
                else
                {
                    this.recoverTime = value;
                }
            }
        }
        private static object objLock = new object();
        /// <summary>
        /// Declared after objLock, so textual initialization order sets the lock before the
        /// instance exists.
        /// </summary>
        private static WorkItemMonitor instance = new WorkItemMonitor();

        private int maxHandlerNumber = 0;
        /// <summary>
        /// Stays 0 if SetRecoverTime is never called, and Star then sets an interval of 0.
        /// </summary>
        private int recoverTime = 0;

        //监控时间间隔定时器
        private ValnoLio.Frameworks.Threading.Timer.ThreadTimer timer = new Frameworks.Threading.Timer.ThreadTimer();

        public void Star()
        {
            PanoramaProviderService.maxHandlerNumber = this.maxHandlerNumber;
            PanoramaProviderService.recoverTime = this.recoverTime;
            // Any existing subscription is removed first, so the handler is attached only once;
            // Stop removes it, and only while the timer is active.
            this.timer.Tick -= new Frameworks.Threading.Timer.TickEventHandler(timer_Tick);
            this.timer.Tick += new Frameworks.Threading.Timer.TickEventHandler(timer_Tick);
            // Minutes to milliseconds: for example, 5 gives 5 × 60 × 1000 = 300000 ms.
            this.timer.Interval = this.recoverTime * 60 * 1000;
            if (!this.IsActive)
            {
                this.timer.Start();
            }
        }

        private void timer_Tick(object sender, Frameworks.Threading.Timer.TickEventEventArgs e)
        {
            // The static lock makes overlapping ticks run one after another rather than
            // concurrently.
            lock (objLock)
            {
                PanoramaProviderService.GetAllClientWorkItem();
            }
        }

        public void Stop()
        {
            // Does nothing when the timer is not active, so the handler stays attached in that
            // case.
            if (IsActive)
            {
                this.timer.Tick -= new Frameworks.Threading.Timer.TickEventHandler(timer_Tick);
                this.timer.Stop();
            }
        }
    }
}
