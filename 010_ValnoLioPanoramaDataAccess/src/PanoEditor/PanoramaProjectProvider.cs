/*
 * Declares PanoramaProjectProvider, a class with no members, in the editor data-access namespace.
 */
namespace ValnoLio.Panorama.DataAccess.PanoEditor
{
    public class PanoramaProjectProvider
    {
    }
}
