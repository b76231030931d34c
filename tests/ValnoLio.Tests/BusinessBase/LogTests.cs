/*
 * Writes a unique GUID stamp once through each of five loggers, at levels from Debug to Error. It
 * then checks that each logger's named file under Log beside the program holds the stamp exactly
 * once. No logger may write into another's file.
 */
using System;
using System.IO;
using ValnoLio.Panorama.Business.Base.Log;
using Xunit;

namespace ValnoLio.Tests.BusinessBase
{
    public class LogTests
    {
        [Fact]
        public void EachLogWritesItsOwnFile()
        {
            string stamp = Guid.NewGuid().ToString("N");
            GisLog.Logger.Error(stamp, new InvalidOperationException("gis"));
            PanoEditorLog.Logger.Error(stamp);
            PanoSyncLog.Logger.Info(stamp);
            TELog.Logger.Warn(stamp);
            WeiXinLog.Logger.Debug(stamp);
            foreach (string name in new[] { "GisLog", "PanoEditorLog", "PanoSyncLog", "TELog", "WeiXinLog" })
            {
                string text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", name + ".log"));
                // Splitting on the stamp gives one more piece than it has occurrences, so 1 means
                // exactly one line was written.
                Assert.Equal(1, text.Split(new[] { stamp }, StringSplitOptions.None).Length - 1);
            }
        }
    }
}
