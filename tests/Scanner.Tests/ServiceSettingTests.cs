using DRANOVAN.Scanner.Elements.Code.Helpers;
using Xunit;

namespace Scanner.Tests
{
    public class ServiceSettingTests
    {
        [Fact]
        public void SettingReplacesSchemeAndHostAndUnsetLeavesTheAddress()
        {
            const string url = "http://api.vendor.example/v2.1/auth.php?username={0}&password={1}&source=tasindia&return=str";
            try
            {
                Environment.SetEnvironmentVariable("SCANNER_SERVICE_URL", null);
                Assert.Equal(url, Constants.Paths.AtService(url));

                Environment.SetEnvironmentVariable("SCANNER_SERVICE_URL", "http://127.0.0.1:5080/");
                Assert.Equal("http://127.0.0.1:5080/v2.1/auth.php?username={0}&password={1}&source=tasindia&return=str",
                    Constants.Paths.AtService(url));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SCANNER_SERVICE_URL", null);
            }
        }
    }
}
