
namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    public delegate void WorkCompletedEventHandler(KmakeMultires worker, KmakeItem result);
}
