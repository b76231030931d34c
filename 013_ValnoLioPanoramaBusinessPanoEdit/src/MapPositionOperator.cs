/*
 * Returns the map positions under a parent id, always passing false as the provider's second
 * argument.
 */
using System.Collections.Generic;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using ValnoLio.Panorama.DataAccess.TEDataAccess;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    public class MapPositionOperator
    {
        public static IList<MapPosition> GetMapPositionsByParentId(long id)
        {
            return MapPositionProvider.GetMapPositionsByParentId(id, false);
        }
    }
}
