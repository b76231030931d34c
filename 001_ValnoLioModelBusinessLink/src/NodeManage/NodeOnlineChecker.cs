/*
 * Tracks when each bus node last reported in, and drops nodes that go quiet. Callers record
 * activity with RefreshNodeDateTime and forget a node with UnregisterNode. After Start, a timer
 * scans the shared name-to-time table every CheckSpan seconds, removes every node idle longer than
 * CheckSpan, and raises NodeTimeOut with its name. Every access to the table is locked on the
 * table itself, because the timer callback runs on a thread-pool thread. Stop disposes the timer
 * and empties the table, so a later Start tracks nodes from scratch.
 */
using System;
using System.Collections;
using System.Threading;

using ValnoLio.Frameworks.Logger;

using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.Component;


namespace ValnoLio.Model.Business.Link.NodeManage
{
    ///<summary>
    ///总线节点检查
    ///</summary>
    public class NodeOnlineChecker
    {
        private int checkUserSpan;
        private ILogger logger = LinkLog.Logger;
        /// <summary>
        /// Maps each node name to the DateTime of its last refresh; the table is also the lock
        /// object for all access to it.
        /// </summary>
        private Hashtable htableUserState = null;
        private bool isStop = true;
        private Timer timerForCheckOnLine = null;
        ///<summary>
        ///节点超时检查时间间隔，单位秒
        ///</summary>
        public int CheckSpan
        {
            get { return this.checkUserSpan; }
            set { this.checkUserSpan = value; }
        }

        public event SimpleStrDelegate NodeTimeOut;
        public NodeOnlineChecker()
        {
            this.Init();
        }

        private void Init()
        {
            this.timerForCheckOnLine = null;
            this.htableUserState = new Hashtable();
            this.isStop = true;
            this.NodeTimeOut = null;
            // The default span comes from LinkConfig.OnlineTimeOut; a span of zero or less makes
            // Start do nothing.
            this.checkUserSpan = LinkConfig.OnlineTimeOut;
        }

        public void Start()
        {
            if (CheckSpan > 0 && isStop)
            {
                // The timer's due time and period are both the span in milliseconds, read once
                // here; changing CheckSpan later only changes the threshold in IsTimeOut. With a
                // span of 30, a node refreshed just after one scan passes the next scan (about
                // 29.9 seconds idle) and is removed at the one after, so it can stay listed for
                // nearly 60 seconds.
                timerForCheckOnLine = new Timer(new TimerCallback(this.OnLineCheckAction), null, checkUserSpan * 1000, checkUserSpan * 1000);
                this.isStop = false;
            }
        }

        public void Stop()
        {
            if (!this.isStop)
            {
                this.isStop = true;
                lock (this.htableUserState)
                {
                    this.htableUserState.Clear();
                }
                if (this.timerForCheckOnLine != null)
                {
                    this.timerForCheckOnLine.Dispose();
                    this.timerForCheckOnLine = null;
                }
            }
        }
        /// <summary>
        /// 注销一个节点活跃信息
        /// </summary>
        /// <param name="nodeName"></param>
        public void UnregisterNode(string nodeName)
        {
            lock (this.htableUserState)
            {
                if (this.htableUserState[nodeName] != null)
                {
                    this.htableUserState.Remove(nodeName);
                }
            }
        }
        /// <summary>
        /// 刷新一个节点活跃时间
        /// </summary>
        /// <param name="nodeName"></param>
        public void RefreshNodeDateTime(string nodeName)
        {
            lock (this.htableUserState)
            {
                // The first refresh of a name registers the node; later refreshes overwrite its
                // time.
                if (this.htableUserState[nodeName] != null)
                {
                    this.htableUserState[nodeName] = DateTime.Now;
                }
                else
                {
                    this.htableUserState.Add(nodeName, DateTime.Now);
                }
            }
        }
        private void OnLineCheckAction(object state)
        {
            // Expired names are gathered under the lock and handled afterwards, because removing
            // entries while enumerating Keys would make the enumerator throw, and this way
            // NodeTimeOut handlers run without holding the table lock.
            ArrayList expiredNodeNames = new ArrayList();
            string nodeName;
            lock (htableUserState)
            {
                foreach (object key in this.htableUserState.Keys)
                {
                    nodeName = (string)key;
                    if (IsTimeOut((DateTime)this.htableUserState[nodeName]))
                    {
                        expiredNodeNames.Add(nodeName);
                    }
                }
            }
            foreach (object obje in expiredNodeNames)
            {
                nodeName = (string)obje;
                lock (htableUserState)
                {
                    object lastTime = this.htableUserState[nodeName];
                    if (lastTime == null || !IsTimeOut((DateTime)lastTime))
                        continue;
                    this.htableUserState.Remove(nodeName);
                }
                if (NodeTimeOut != null)
                    NodeTimeOut(nodeName);
            }
        }

        private bool IsTimeOut(DateTime activeTime)
        {
            TimeSpan span = DateTime.Now.Subtract(activeTime);
            return span.TotalSeconds > this.CheckSpan;
        }
    }
}
