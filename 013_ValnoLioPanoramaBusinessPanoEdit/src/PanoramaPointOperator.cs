/*
 * Wraps the panorama point data providers in static methods for the editor. DataSync reads the
 * panorama infos of a shoot work through the provider proxy. It copies each info that has no point
 * yet into a new point with DataSyncAttribe, attaches that point to the shoot work's task and
 * saves the new points in one batch. Single-point Save and Update can also refresh the point's XML
 * configuration through PanoramaPointSync. The remaining methods pass lookups, paging and status
 * changes straight to PanoramaPointProvider or GenericProvider, and no state is kept between
 * calls.
 */
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Proxy;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using System.Collections.Generic;
using System.Linq;
namespace ValnoLio.Panorama.Business.PanoEditor
{
    public class PanoramaPointOperator
    {
        /// <summary>
        /// 查询所有
        /// </summary>
        public static List<PanoramaPoint> FindAll()
        {
            // Loads every stored point into one list, so the whole set is read at once.
            return GenericProvider<PanoramaPoint>.FindAll().ToList<PanoramaPoint>();
        }

        /// <summary>
        /// 数据同步
        /// </summary>
        public static void DataSync(ShootWork shootWork)
        {
            PanoramaProviderProxy pr = new PanoramaProviderProxy();

            IList<PanoramaInfo> infos = pr.GetInfosByShootWorkId(shootWork.ShootWorkId);

            // The task is looked up once and shared by every new point, and it is only
            // dereferenced inside the loop when an info has no point yet.
            PanoramaTask task = PanoramaTaskProvider.FindByShootWorkId(shootWork.ShootWorkId, true);

            List<PanoramaPoint> points = new List<PanoramaPoint>();
            PanoramaPoint currentPoint;
            foreach (PanoramaInfo item in infos)
            {
                // An info that already has a point is skipped. Running the sync again for the same
                // shoot work therefore adds only panoramas not yet imported, and existing points
                // are not refreshed from their infos.
                currentPoint = PanoramaPointProvider.FindByPanoramaInfoId(item.PanoramaInfoId, true);
                if (currentPoint == null)
                {
                    currentPoint = new PanoramaPoint();

                    DataSyncAttribe(currentPoint, item);
                    currentPoint.PanoramaTask = task;
                    currentPoint.PanoramaTaskId = task.PanoramaTaskId;
                    points.Add(currentPoint);
                }
            }
            // All new points go through the list overload in one call, and if nothing was new the
            // list passed is empty.
            Save(points);
        }

        /// <summary>
        /// 数据同步 -_-!!! 转换 （辅助方法）
        /// </summary>
        public static void DataSyncAttribe(PanoramaPoint panoramaPoint, PanoramaInfo panoramaInfo)
        {
            panoramaPoint.IPanoramaInfoId = panoramaInfo.PanoramaInfoId;
            panoramaPoint.Xh = panoramaInfo.Xh;
            panoramaPoint.IShootWorkId = panoramaInfo.ShootWorkId;
            panoramaPoint.Longitude = panoramaInfo.Longitude;
            panoramaPoint.Latitude = panoramaInfo.Latitude;
            // A point built here always starts out not deleted.
            panoramaPoint.IsDelete = false;
            panoramaPoint.ShootTime = panoramaInfo.ShootTime;
            // The panorama number becomes the point's Name, and the info's XmlUrl becomes its Url.
            panoramaPoint.Name = panoramaInfo.PanoramaNumber;
            panoramaPoint.Url = panoramaInfo.XmlUrl;
            panoramaPoint.Yaw = panoramaInfo.Yaw;
            panoramaPoint.Pitch = panoramaInfo.Pitch;
            panoramaPoint.Roll = panoramaInfo.Roll;
        }

        /// <summary>
        /// 删除单个点
        /// </summary>
        public static void DeleteOnlyPoint(long id, bool isdelete)
        {
            PanoramaPoint point = GenericProvider<PanoramaPoint>.FindById(id, true);
            // The flag is set on the point loaded by id and then written back with a full update.
            // True deletes the point and false restores it.
            point.IsDelete = isdelete;
            GenericProvider<PanoramaPoint>.Update(point);
        }

        /// <summary>
        /// 插入一个对象
        /// </summary>
        /// <param name="isUpdateXml">是否更新相应的xml配置文件</param>
        public static void Save(PanoramaPoint panoramaPoint, bool isUpdateXml = false)
        {
            GenericProvider<PanoramaPoint>.Save(panoramaPoint);
            // The XML sync runs only after the save call returns, and it is skipped unless the
            // caller asks for it.
            if (isUpdateXml)
                PanoramaPointSync.SyncXml(panoramaPoint);
        }

        private static void Save(List<PanoramaPoint> dataEntitys)
        {
            // The cast changes only the static type, so the IList overload of GenericProvider.Save
            // is chosen instead of the single-entity one.
            GenericProvider<PanoramaPoint>.Save((IList<PanoramaPoint>)dataEntitys);
        }

        /// <summary>
        /// 更新一个对象
        /// </summary>
        /// <param name="isUpdateXml">是否更新相应的xml配置文件</param>
        public static void Update(PanoramaPoint point, bool isUpdateXml = false)
        {
            GenericProvider<PanoramaPoint>.Update(point);
            if (isUpdateXml)
                PanoramaPointSync.SyncXml(point);
        }


        /// <summary>
        /// 更新状态
        /// </summary>
        public static void UpdateStatus(int panoramaId, long regionId, int isDelete)
        {
            // The delete state is an int here, unlike the bool taken by DeleteOnlyPoint.
            PanoramaPointProvider.UpdateStatus(panoramaId, regionId, isDelete);
        }

        /// <summary>
        /// 用来更新 全景节点的Yaw
        /// </summary>
        public static void UpdateYaw(int panoId, double yaw)
        {
            PanoramaPointProvider.UpdateYaw(panoId, yaw);
        }

        /// <summary>
        /// 按照名字查找结果
        /// </summary>
        public static PanoramaPoint FindPanoramaByPanoName(string panoName, bool IsSessionColse = true)
        {
            return PanoramaPointProvider.FindPanoramaByPanoName(panoName, IsSessionColse);
        }

        /// <summary>
        /// 获取全景根据ID
        /// </summary>
        public static PanoramaPoint FindPanoramaById(long panoId, bool IsSessionColse = true)
        {
            return GenericProvider<PanoramaPoint>.FindById(panoId, IsSessionColse);
        }

        /// <summary>
        /// 根据TaskId查询全景点
        /// </summary>
        public static List<PanoramaPoint> FindByTaskId(long TaskId, bool IsSessionClose = false)
        {
            // Unlike the name and id lookups, this overload defaults to leaving the session open.
            return PanoramaPointProvider.FindByTaskId(TaskId, IsSessionClose);
        }

        /// <summary>
        /// 根据作业Id，和节点是否被删除状态分页查询 （右侧选项卡的分页查询）
        /// </summary>
        public static IList<PanoramaPoint> FindByTaskId(long taskId, int PageNumber, int PageSize, string isDelete, string isRemove, out int recordCount)
        {
            return PanoramaPointProvider.FindByTaskId(taskId, PageNumber, PageSize, isDelete, isRemove, out recordCount);
        }
        /// <summary>
        /// Takes a panorama id instead of a page number and hands back both the page number and the
        /// record count through out parameters.
        /// </summary>
        public static IList<PanoramaPoint> FindByTaskId(long taskId, long panoramaId, int pageSize, out int pageNumber, out  int recordCount)
        {
            return PanoramaPointProvider.FindByTaskId(taskId, panoramaId, pageSize, out pageNumber, out recordCount);
        }

        /// <summary>
        /// 根据作业Id和全景点名称分页查询 （左侧编辑的时候,分页查询）
        /// </summary>
        public static IList<PanoramaPoint> FindByTaskIdAndAlias(string[] taskId, string aliasName, int PageNumber, int PageSize, out int recordCount)
        {
            return PanoramaPointProvider.FindByTaskIdAndAlias(taskId, aliasName, PageNumber, PageSize, out recordCount);
        }


        /// <summary>
        /// Returns the task id of the point with the given id, straight from the provider.
        /// </summary>
        public static long GetPanosTaskIdByPanosId(long id)
        {
            return PanoramaPointProvider.GetPanosTaskIdByPanosId(id);
        }

        /// <summary>
        /// 获取所有的PanoPoint
        /// </summary>
        public static IList<PanoPoint> FindAllPanoPoint()
        {
            // Returns PanoPoint items, a different type from the PanoramaPoint entities handled
            // above.
            return PanoramaPointProvider.FindAllPanoPoint();
        }

    }
}
