using System;
using Xunit;
using Xunit.Abstractions;
namespace ValnoLio.Tests.SimplePanoramaBuilder
{
    public class Probe
    {
        private readonly ITestOutputHelper output;
        public Probe(ITestOutputHelper output) { this.output = output; }
        [Fact]
        public void Where()
        {
            throw new Exception("startup=" + System.Windows.Forms.Application.StartupPath + " cwd=" + Environment.CurrentDirectory + " base=" + AppDomain.CurrentDomain.BaseDirectory + " entry=" + System.Reflection.Assembly.GetEntryAssembly());
        }
    }
}
