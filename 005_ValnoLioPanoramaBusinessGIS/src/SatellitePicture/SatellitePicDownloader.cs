/*
 * Declares an empty internal class with no members or behaviour.
 */
using ValnoLio.Frameworks.FileStorage.Commons;
using ValnoLio.Frameworks.FileStorage;
using System.Drawing.Imaging;
using ValnoLio.Panorama.Business.Base.Log;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    class SatellitePicDownloader
    {
    }
}
