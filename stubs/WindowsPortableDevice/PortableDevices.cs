/*
 * Stand-in for the Windows Portable Devices wrapper (cameras over WPD, which don't exist here),
 * compiled into ValnoLio.Panorama.Business.Base. Each subfolder of the folder named by the
 * appSetting "PortableDevicesFolder" is one attached device: its folder name is the DeviceID, and
 * its folders and files are the device's contents, listed in name order (a camera lists them in
 * capture order). Without the setting no device is attached.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace ValnoLio.Panorama.Business.Base.WindowsPortableDevice
{
    public class StandardWindowsPortableDeviceService : WindowsPortableDeviceService
    {
        public IList<WindowsPortableDevice> Devices
        {
            get
            {
                var devices = new List<WindowsPortableDevice>();
                string root = ConfigurationManager.AppSettings["PortableDevicesFolder"];
                if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
                {
                    foreach (string dir in Directory.GetDirectories(root))
                    {
                        devices.Add(new WindowsPortableDevice(dir));
                    }
                }
                return devices;
            }
        }
    }

    public class WindowsPortableDevice
    {
        private readonly string root;

        public WindowsPortableDevice(string root)
        {
            this.root = root;
        }

        public string DeviceID { get { return Path.GetFileName(root); } }

        /// <summary>The device's root folder (null) or the given folder, with what it holds.</summary>
        public PortableDeviceFolder GetContents(PortableDeviceFolder folder)
        {
            string path = folder == null ? root : folder.Path;
            var contents = new PortableDeviceFolder(path);
            foreach (string dir in Directory.GetDirectories(path).OrderBy(d => d, System.StringComparer.Ordinal))
            {
                contents.Files.Add(new PortableDeviceFolder(dir));
            }
            foreach (string file in Directory.GetFiles(path).OrderBy(f => f, System.StringComparer.Ordinal))
            {
                contents.Files.Add(new PortableDeviceFile(file));
            }
            return contents;
        }

        /// <summary>Copies the file into the folder, under its own name.</summary>
        public void GetFile(PortableDeviceFile file, string saveToPath)
        {
            Directory.CreateDirectory(saveToPath);
            File.Copy(file.Path, System.IO.Path.Combine(saveToPath, file.Name), true);
        }
    }

    public abstract class PortableDeviceObject
    {
        protected PortableDeviceObject(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public string Name { get { return System.IO.Path.GetFileName(Path); } }
    }

    public class PortableDeviceFolder : PortableDeviceObject
    {
        public PortableDeviceFolder(string path) : base(path)
        {
            Files = new List<PortableDeviceObject>();
        }

        public IList<PortableDeviceObject> Files { get; private set; }
    }

    public class PortableDeviceFile : PortableDeviceObject
    {
        public PortableDeviceFile(string path) : base(path)
        {
        }
    }
}
