using ValnoLio.Panorama.Business.PanoSync.Kmake;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    public delegate void WorkCompletedEventHandler(KmakeMultires worker, KmakeItem result);
}
