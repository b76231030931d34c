/*
 * Fixed status texts stored in KmakeItem.State. Since State is a plain string, compare it against
 * these fields; KmakeMultires sets Completed and Exception.
 */
using System;
using System.Collections.Generic;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    public class KmakeState
    {
        public static readonly string NewItem="新建任务";
        ///<summary>
        ///工作完成
        /// </summary>
        public static readonly string Completed="工作完成";
        ///<summary>
        ///正在工作
        /// </summary>
        public static readonly string Progress="正在工作";
        ///<summary>
        ///工作进行中
        /// </summary>
        public static readonly string Working = "工作中";
        public static readonly string Queue="队列中等待";
        public static readonly string Exception = "工作异常";
    }
}
