using System;
using ICSharpCode.SharpZipLib.Zip;

namespace ValnoLio.Frameworks.IO.Zip
{
    public static class ZipClass
    {
        /// <summary>Zips the folder's contents (entries at the zip's root); false on failure.</summary>
        public static bool ZipFileMain(string dir, string zip)
        {
            try
            {
                new FastZip().CreateZip(zip, dir, true, null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class UnZipClass
    {
        /// <summary>Extracts the zip into the folder; false on failure.</summary>
        public static bool UnZip(string zip, string dir)
        {
            try
            {
                new FastZip().ExtractZip(zip, dir, null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
