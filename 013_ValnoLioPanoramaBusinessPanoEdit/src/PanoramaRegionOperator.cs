/*
 * Exposes panorama region lookups, saves and deletes as static calls. Each one passes straight
 * through to PanoramaRegionProvider, except delete, which goes to GenericProvider.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    public class PanoramaRegionOperator
    {
        /// <summary>
        /// 根据PanoramaRegionID 查询PanoramaRegion
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static PanoramaRegion FindByPanoramaRegionId(Int64 id,bool isSessionClose = true)
        {
            // isSessionClose defaults to true and is passed to the provider unchanged.
            return PanoramaRegionProvider.FindByPanoramaRegionId(id,isSessionClose);
        }
        /// <summary>
        /// 只采集PanoramaRegion 和 Panorama
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static List<PanoramaRegion> FindByPanoramaProjectId(Int64 id)
        {
            // Returns whatever list the provider builds for the project id, without filtering it.
            return PanoramaRegionProvider.FindByPanoramaProjectId(id);
        }

        public static void SavePanoramaRegion(PanoramaRegion pr)
        {
            PanoramaRegionProvider.SavePanoramaRegion(pr);
        }

        public static IList<PanoramaRegion> FindByFirstPanoName(string firstPanoName)
        {
            return PanoramaRegionProvider.FindByFirstPanoName(firstPanoName);
        }

        public static long SavePanoramaRegionR(PanoramaRegion pr)
        {
           // Unlike SavePanoramaRegion, returns the long value that the provider gives back after
           // saving.
           return PanoramaRegionProvider.SavePanoramaRegionR(pr);
        }

        public static void DeletePanoramaRegion(PanoramaRegion pr)
        {
            // Deletion goes through the generic provider rather than the region provider.
            GenericProvider<PanoramaRegion>.Delete(pr);
        }
    }
}
