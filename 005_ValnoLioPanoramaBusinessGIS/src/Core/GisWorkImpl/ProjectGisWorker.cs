//***************************************************************************
//  命名空间：  ValnoLio.Panorama.Business.GIS.Core.GISWork.GisWorkImpl
//  文件名  ：  ProjectGisWorker.cs
//  文件描述：  项目 用的 GIS绘制任务的具体实现
//
//  创建时间：  2012-04-24
//********************************************************************************

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl
{
    /// <summary>
    /// 项目用的GIS绘制任务类
    /// </summary>
    internal class ProjectGisWorker
    {
    }
}
