/*
 * Runs the external tiling tool, whose path comes from the krpanotools app setting, on one
 * KmakeItem's image and reports back through WorkCompleted. ToMultires is the thread-pool
 * callback: it marks the item in progress, starts the process with the quoted image path as its
 * only argument and redirected streams, and attaches handlers that append output lines to the
 * item's Message, and waits for the tool to exit. It then sets the state and raises WorkCompleted
 * in a finally block, so the manager hears back whether the run succeeded or failed.
 */
using System;
using System.Diagnostics;
using System.Configuration;

namespace ValnoLio.Model.Business.Panorama.Commons
{
    /// <summary>
    /// 匹配器完成事件
    /// </summary>
    /// <param name="worker"></param>
    /// <param name="result"></param>
    public delegate void WorkCompletedEventHandler(KmakeMultires worker, KmakeItem result);
    /// <summary>
    /// One instance per job: ToMultires sets WorkItem, and the output handlers write to that same
    /// item.
    /// </summary>
    public class KmakeMultires
    {
        public event WorkCompletedEventHandler WorkCompleted;
        /// <summary>
        /// krpano安装目录
        /// </summary>
        string krpanotools = ConfigurationManager.AppSettings["krpanotools"].ToString();

        KmakeItem workItem;
        private readonly object messageLock = new object();
        public KmakeItem WorkItem
        {
            get { return workItem; }
            set { workItem = value; }
        }


        /// <summary>
        /// Signature matches WorkItemCallback so it can be queued on the thread pool; the argument
        /// must be a KmakeItem, and the return value is always true.
        /// </summary>
        public object ToMultires(object workItem)
        {

            this.WorkItem = workItem as KmakeItem;
            this.WorkItem.State = KmakeState.Progress;
            lock (workItem)
            {
                try
                {
                    string imageUrl = this.WorkItem.ImageUrl;

                    // Double quotes keep a path containing spaces together as one argument; for
                    // example, C:\pics\a b.jpg reaches the tool as "C:\pics\a b.jpg".
                    string toMultiresArgs = string.Format(@"""{0}""", imageUrl);

                    ProcessStartInfo info = new ProcessStartInfo(krpanotools);
                    info.UseShellExecute = false;
                    info.RedirectStandardOutput = true;
                    info.RedirectStandardInput = true;
                    info.RedirectStandardError = true;
                    info.Arguments = toMultiresArgs;
                    info.CreateNoWindow = true;
                    info.WindowStyle = ProcessWindowStyle.Maximized;
                    Process pro = Process.Start(info);
                    // Nothing is typed to the tool: its input is closed, so a prompt such as the
                    // droplet's pause after an error ends instead of holding WaitForExit below.
                    pro.StandardInput.Close();
                    pro.OutputDataReceived += new DataReceivedEventHandler(pro_OutputDataReceived);
                    pro.ErrorDataReceived += new DataReceivedEventHandler(pro_ErrorDataReceived);
                    pro.BeginOutputReadLine();
                    pro.BeginErrorReadLine();
                    pro.WaitForExit();
                    pro.Dispose();
                    this.WorkItem.State = KmakeState.Completed;
                }
                catch (Exception ex)
                {

                    this.WorkItem.Message = string.Format("{0}调用kmake拆分瓦块失败，失败原因:{1}",this.WorkItem.ImageUrl,ex.Message);
                    this.WorkItem.State = KmakeState.Exception;
                }
                finally 
                {
                    // Raised with no null check, so a handler must be attached before ToMultires
                    // runs; the manager's QueueWorkItem attaches one.
                    WorkCompleted(this, this.WorkItem);
                }
            }
            return true;

        }

        /// <summary>
        /// 附加日志信息
        /// </summary>
        void pro_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            lock (messageLock)
            {
                this.WorkItem.Message += e.Data + Environment.NewLine;
            }
        }

        /// <summary>
        /// 附加错误日志信息
        /// </summary>
        void pro_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Any line on standard error is appended to the same Message as normal output, and it
            // also sets the state to Completed.
            lock (messageLock)
            {
                this.WorkItem.Message += e.Data + Environment.NewLine;
                this.WorkItem.State = KmakeState.Completed;
            }
        }
    }
}
