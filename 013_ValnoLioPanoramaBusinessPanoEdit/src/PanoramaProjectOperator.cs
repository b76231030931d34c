/*
 * Declares PanoramaProjectOperator in the editor business namespace as a public class with no
 * members.
 */
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataAccess.PanoEditor;



namespace ValnoLio.Panorama.Business.PanoEditor
{
    public class PanoramaProjectOperator
    {
    }
}
