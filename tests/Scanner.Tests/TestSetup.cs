using System.Runtime.CompilerServices;
using Xunit;

// The settings files live under the home folder and the working folder; tests share them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scanner.Tests
{
    internal static class TestSetup
    {
        internal static readonly string Home = Path.Combine(Path.GetTempPath(), "scanner-tests-" + Environment.ProcessId);

        /// <summary>Points the home and working folders at a scratch folder before any settings path is built.</summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Directory.SetCurrentDirectory(Home);
        }
    }
}
