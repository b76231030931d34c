/*
 * Reads panorama positions straight from the provider, either all of them or those tied to one
 * parent project id, with nothing added.
 */
using System.Collections.Generic;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using ValnoLio.Panorama.DataAccess.TEDataAccess;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    public class PanoPositionOperator
    {
        /// <summary>
        /// 根据项目Id查询与之相关联的项目经纬度位置
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static IList<PanoPosition> FindPanoPositionByParentId(long Id)
        {
            return PanoPositionProvider.FindPanoPositionByParentId(Id);
        }

        public static IList<PanoPosition> FindAllPanoPosition()
        {
            return PanoPositionProvider.FindAllPanoPosition();
        }
    }//end c
}
