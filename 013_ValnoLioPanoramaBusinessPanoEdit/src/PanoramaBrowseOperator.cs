/*
 * Looks up browse records and projects not yet browsed, and checks whether the local editing
 * database lags behind the central panorama database. The check goes one way only: it reports a
 * change when something central has no local match, and it ignores local items that are missing
 * centrally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.DataAccess;
using ValnoLio.Model.Business.Panorama.Proxy;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    public class PanoramaBrowseOperator
    {
        public static List<PanoramaTask> FindProjectNotBrowse()
        {
            return PanoramaBrowseProvider.FindProjectNotBrowse(true);
        }


        public static PanoramaBrowse FindByPanoramaProjectId(long id,bool state=false)
        {
            return PanoramaBrowseProvider.FindBrowseById(id,state);
        }

        public static List<PanoramaBrowse> FindAll()
        {
            return GenericProvider<PanoramaBrowse>.FindAll().ToList();
        }

        /// <summary>
        /// 全景数据是否与临时路径数据存在差异
        /// </summary>
        /// <returns>是否修改</returns>
        public static bool isDataSync()
        {
            bool isModify = false;
            PanoramaProviderProxy provider = new PanoramaProviderProxy();
            IList<ShootWork> shootWorks = provider.GetAllShootWorks();
            IList<PanoramaTask> tasks = PanoramaTaskOperator.FindAll();
            // Both id lists are cast to long?, so Contains compares values of one type.
            List<long?> shootWorkIds = shootWorks.Select(t => (long?)t.ShootWorkId).ToList();
            List<long?> importedShootWorkIds = tasks.Select(t => (long?)t.IShootWorkId).ToList();
            // Example: central shoots 1, 2 and 3 with local tasks pointing to 1 and 3 return true
            // at shoot 2, without reading any panoramas.
            foreach (long? k in shootWorkIds)
            {
                if (!importedShootWorkIds.Contains(k))
                {
                    isModify = true;
                    return isModify;
                }
            }
            //additional items compare
            IList<PanoramaInfo> infos = provider.GetAllInfos();
            IList<PanoramaPoint> points = PanoramaPointOperator.FindAll();
            List<long?> infoIds = infos.Select(t => (long?)t.PanoramaInfoId).ToList();
            List<long?> importedInfoIds = points.Select(t => (long?)t.IPanoramaInfoId).ToList();
            // This is reached only when every shoot is present locally. The first central panorama
            // info id that no local point uses returns true, and false means both checks passed.
            foreach (long? k in infoIds)
            {
                if (!importedInfoIds.Contains(k))
                {
                    isModify = true;
                    return isModify;
                }
            }
            return isModify;
        }
    }//end c
}
