/*
 * Declares SystemHelper as a public class with no members.
 */
namespace ValnoLio.Panorama.Business.Base.Commons
{
    using Microsoft.Win32;

    public class SystemHelper
    {
    }
}
