/*
 * Maps a work item's Condition to the worker that runs it: ByTask gives a TaskGisWorker and
 * ByPanorama a PanoramaGisWorker.
 */
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
//***************************************************************************
//  命名空间：  ValnoLio.Panorama.Business.GIS.Core.GISWork.GisWorkImpl
//  文件名  ：  GISWorkFactory.cs
//  文件描述：  Gis绘制任务工厂类的实现
//********************************************************************************

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl
{
    /// <summary>
    /// GIS绘制任务工厂类
    /// </summary>
    internal static class GisWorkFactory
    {
        #region 公共方法

        /// <summary>
        /// 返回工作项类型的对应的GIS绘制任务。
        /// </summary>
        /// <param name="item">工作对象实体。</param>
        /// <returns>对应的GIS绘制任务</returns>
        public static IGisWorker GetWorker(GisWorkItem item)
        {
            // Any other condition leaves this null, and null is returned rather than an exception.
            IGisWorker worker = null;
            //根据任务条件，创建对应的GIS绘制任务实例
            switch (item.Condition)
            {
                //按照任务绘制
                case WorkCondition.ByTask:
                    // Each call creates a fresh worker, so no worker instance is shared between
                    // two items.
                    worker = new TaskGisWorker();
                    break;
                //按照全景工程图绘制
                case WorkCondition.ByPanorama:
                    worker = new PanoramaGisWorker();
                    break;
                default:
                    break;

            }
            return worker;
        }
        #endregion
    }
}
