/*
 * Checks the config round trip: a config that was never stored loads as null, TryReadConfig stores
 * its defaults only when nothing is stored yet, and OverwriteConfig replaces what is stored.
 */
using DRANOVAN.Scanner.Elements.Code.Helpers;
using Xunit;

namespace Scanner.Tests
{
    public class ConfigFileServiceTests
    {
        public class Sample
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void ReadWritesTheDefaultsOnceThenReadsTheFile()
        {
            // A new name on each run means no config stored by an earlier run is found.
            var name = "sample" + Guid.NewGuid().ToString("N");
            Assert.Null(ConfigFileService.LoadConfig<Sample>(name));

            var first = ConfigFileService.TryReadConfig(name, new Sample { Name = "a", Count = 1 });
            // These defaults are ignored, because the first call already stored "a" and 1.
            var second = ConfigFileService.TryReadConfig(name, new Sample { Name = "b", Count = 2 });

            Assert.Equal("a", first.Name);
            Assert.Equal("a", second.Name);
            Assert.Equal(1, ConfigFileService.LoadConfig<Sample>(name).Count);
        }

        [Fact]
        public void OverwriteReplacesTheStoredSettings()
        {
            var name = "sample" + Guid.NewGuid().ToString("N");
            ConfigFileService.TryReadConfig(name, new Sample { Name = "a" });

            ConfigFileService.OverwriteConfig(name, new Sample { Name = "b", Count = 5 });

            var loaded = ConfigFileService.LoadConfig<Sample>(name);
            Assert.Equal("b", loaded.Name);
            Assert.Equal(5, loaded.Count);
        }
    }
}
