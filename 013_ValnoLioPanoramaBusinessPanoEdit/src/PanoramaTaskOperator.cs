/*
 * Copies remote shoot works into local task records and then keeps their points in step. DataSync
 * fetches every shoot work through the provider proxy. It creates a task only for shoot works that
 * have no local task yet and saves those new tasks in one batch. It then syncs points for every
 * shoot work and finally draws only the newly created tasks on the GIS map. The other methods are
 * thin wrappers that read or update tasks through GenericProvider and PanoramaTaskProvider.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Model.Business.Panorama.Proxy;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataEntity;
using ValnoLio.Panorama.DataEntity.Gis;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
using ValnoLio.Panorama.Business.GIS;


namespace ValnoLio.Panorama.Business.PanoEditor
{
    /// <summary>
    /// 采集任务操作
    /// </summary>
    public class PanoramaTaskOperator
    {
        /// <summary>
        /// 获取全部任务
        /// </summary>
        /// <returns></returns>
        public static List<PanoramaTask> FindAll()
        {
            return GenericProvider<PanoramaTask>.FindAll().ToList();
        }

        /// <summary>
        /// 同步任务
        /// </summary>
        public static void DataSync()
        {
            // The shoot work list is fetched once, and the same list drives both the task creation
            // loop and the point sync loop below.
            PanoramaProviderProxy providerProxy = new PanoramaProviderProxy();
            var shootWorks = providerProxy.GetAllShootWorks();
            List<ValnoLio.Panorama.DataEntity.PanoEditor.PanoramaTask> addTasks = new List<ValnoLio.Panorama.DataEntity.PanoEditor.PanoramaTask>();
          
            foreach (var item in shootWorks)
            {
                var shootWork = item;
                // The lookup by shoot work id is what prevents duplicates: a shoot work that
                // already has a local task is skipped, so running the sync again adds no second
                // task for it.
                var panoramaTask = ValnoLio.Panorama.DataAccess.PanoEditor.PanoramaTaskProvider.FindByShootWorkId(shootWork.ShootWorkId,true);
                if (panoramaTask==null)
                {
                    panoramaTask = new ValnoLio.Panorama.DataEntity.PanoEditor.PanoramaTask();
                    DataSyncAttribe(panoramaTask, shootWork);
                    panoramaTask.PanoramaBrowse = null;
                    addTasks.Add(panoramaTask);
                }
            }
            // All new tasks are saved in a single call, and an empty list is passed when nothing
            // is new; this happens before point sync and drawing, which use these task objects.
            ValnoLio.Panorama.DataAccess.GenericProvider<PanoramaTask>.Save(addTasks);

            // Points are synced for every shoot work, not just the new ones, so existing tasks are
            // brought up to date as well.
            foreach (var item in shootWorks)
            {
                
                var shootWork = item;
                PanoramaPointOperator.DataSync(shootWork);
            }

            // Only tasks created in this run are drawn, as point work items; tasks that already
            // existed are not redrawn.
            foreach (var item in addTasks)
            {
                GISHelper.DrawTask(item.PanoramaTaskId, WorkItemType.点);
            }
            

        }

        //属性同步
        public static void DataSyncAttribe(PanoramaTask panoramaTask, ValnoLio.Model.Business.Panorama.DataEntity.ShootWork shootWork)
        {
            panoramaTask.Code = shootWork.ShootWorkNum;
            panoramaTask.Name = shootWork.Name;
            panoramaTask.CreateTime = shootWork.UploadTime;
            panoramaTask.Remark = shootWork.Remark;
            panoramaTask.IPanoramaProgramId = shootWork.PanoramaProgramId;
            panoramaTask.IShootWorkId = shootWork.ShootWorkId;
        }    
        
        //获取全部任务
        public static List<PanoramaTask> FindBySync()
        {
            // Returns every stored task with no filter, which is the same result as FindAll.
            List<PanoramaTask> list = (from item in ValnoLio.Panorama.DataAccess.GenericProvider<PanoramaTask>.FindAll()
                                       select item).ToList();
            return list;
        }

        //更新任务
        public static void UpdateTask(PanoramaTask temp)
        {
           GenericProvider<PanoramaTask>.Update(temp);
        }

        /// <summary>
        /// 根据项目查询任务
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<PanoramaTask> FindByProject(long projectId)
        {
            List<PanoramaTask> result = new List<PanoramaTask>();

            // projectId is the id of a PanoramaBrowse, not of a task, and the result is a new list
            // copied from that browse's PanoramaTasks, so changing the returned list leaves the
            // browse's collection as it is.
            var panoBrowse = GenericProvider<PanoramaBrowse>.FindById(projectId);
            result.AddRange(panoBrowse.PanoramaTasks);
            return result;
        }

        /// <summary>
        /// 根据任务ID查询采集任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static PanoramaTask FindPanoTaskById(long taskId, bool IsSessionClose = false)
        {
            return PanoramaTaskProvider.FindByPanoramaTaskId(taskId, IsSessionClose);
        }

        /// <summary>
        /// 获取采集任务范围
        /// </summary>
        /// <param name="PanoramaTaskId"></param>
        /// <returns></returns>
        public static GisScope GetRang(long PanoramaTaskId)
        {
            return PanoramaTaskProvider.FindRangById(PanoramaTaskId);
        }


    }

}
