using System.IO;
using ValnoLio.Panorama.Business.Base.Log;
using Xunit;

namespace ValnoLio.Tests
{
    public class LogTests
    {
        [Fact]
        public void GisLogWritesItsOwnFile()
        {
            GisLog.Logger.Info("probe line");
            string file = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Log", "GisLog.log");
            Assert.Contains("probe line", File.ReadAllText(file));
        }
    }
}
