using System;
using System.Reflection;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace ValnoLio.Tests
{
    /// <summary>
    /// The test runner on Mono gives the tests' domain a base directory without the closing
    /// separator that a started program has; the code joins it as BaseDirectory + @"Config\…".
    /// </summary>
    internal static class ProgramBaseDirectory
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (!baseDirectory.EndsWith("/"))
            {
                var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy",
                    BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AppDomain.CurrentDomain);
                setup.ApplicationBase = baseDirectory + "/";
            }
        }
    }
}
