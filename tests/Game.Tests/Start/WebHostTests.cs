using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Xunit;

namespace Game.Tests.Start
{
    [Collection("Engine")]
    public class WebHostTests
    {
        private static readonly string DataDir = Path.Combine(AppContext.BaseDirectory, "data");

        [Fact]
        public void RouterReachedThroughProxyNamesThisMachineAndTheBuildVersion()
        {
            using (WebHost web = WebHost.Start(0, DataDir, 9555))
            using (HttpClient client = new HttpClient(new HttpClientHandler {Proxy = new WebProxy(web.Url), UseProxy = true}))
            {
                string json = client.GetStringAsync("http://dranodex.example/source/router.json?V1734000000.5").Result;
                Test6 test = JsonConvert.DeserializeObject<RouterData>(json).android.test;

                // the client keeps "x.Y.Z" of Resources/version as the float Y.Z and compares it with the router's
                string[] build = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "version.txt")).Split('.');
                Assert.Equal(float.Parse(build[1] + "." + build[2], CultureInfo.InvariantCulture), test.version);
                Assert.Equal("online", test.serverSTATUS);
                Assert.Equal("127.0.0.1", test.serverURL);
                Assert.Equal(9555, test.serverPORT);
                Assert.Equal(web.Url + "bundles/", test.bundlesURL);
                Assert.Equal(web.Url + "localization/", test.localizationURL);
            }
        }
    }
}
