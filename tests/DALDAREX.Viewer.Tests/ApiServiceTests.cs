/*
 * Tests ApiService against an HttpListener on a free loopback port, where the path of each request
 * sets the status of the reply. Each test posts to a path such as "400", then checks what reached
 * the callback and which alerts were shown. The listener's list of received paths and the recorded
 * alerts belong to the test instance. The static network state is put back on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DALDAREX.Viewer.Mobile.Shared.Logging;
using DALDAREX.Viewer.Mobile.Shared.Network;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using Xamarin.Essentials;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    // Each case answers with its own status, as the backend would on that failure; 201 comes with
    // an empty body.
    public class ApiServiceTests : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Path of each request that reached the listener; the offline test expects it to stay
        /// empty.
        /// </summary>
        readonly List<string> requests = new List<string>();
        readonly RecordingAlertView alerts = new RecordingAlertView();
        readonly ApiService service;

        public ApiServiceTests()
        {
            // Binding to port 0 lets the OS pick a free port, which is read and then released so
            // the HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            // Serve runs in the background for the life of the test; the task is deliberately not
            // awaited.
            _ = Task.Run(Serve);
            service = new ApiService(url, alerts, new AppCenterLogger());
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var path = context.Request.Url.AbsolutePath.Trim('/');
                requests.Add(path);
                // A POST to ".../400" gives the path "400" and so the status 400.
                context.Response.StatusCode = int.Parse(path);
                // Only 201 answers with an empty body; every other status carries the same failure
                // on Username.
                var body = path == "201" ? new byte[0] : Encoding.UTF8.GetBytes("{\"Result\":false,\"ValidationFailures\":[{\"PropertyName\":\"Username\",\"ErrorMessage\":\"This username is already taken.\"}]}");
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Connectivity is static, so the offline test's None would carry into later tests
            // unless it is reset here.
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            listener.Close();
        }

        async Task<ApiResult<bool>> Post(string status)
        {
            // answer stays null when ApiService never calls back, which the 401, 500 and offline
            // cases assert.
            ApiResult<bool> answer = null;
            await service.Post<ApiResult<bool>>(status, new { Username = "parent1" }, x => answer = x);
            return answer;
        }

        [Fact]
        public async Task BadRequestBodyReachesTheCallerWithItsFailures()
        {
            var answer = await Post("400");

            Assert.True(answer.HasErrors);
            Assert.Equal("This username is already taken.", answer.ValidationFailures[0].ErrorMessage);
            // A 400 is handed to the caller as data and raises no alert.
            Assert.Empty(alerts.Messages);
        }

        [Fact]
        public async Task APlainPostReachesTheCallerWithoutABody()
        {
            var succeeded = false;
            await service.Post("201", new { Username = "parent1" }, () => succeeded = true);

            Assert.True(succeeded);
            Assert.Empty(alerts.Messages);
        }

        [Fact]
        public async Task UnauthorizedShowsTheNoAccessAlertAndSkipsTheCaller()
        {
            Assert.Null(await Post("401"));
            Assert.Equal(new[] { "You do not have access to perform this request. Please contact your administrator and try again." }, alerts.Messages);
        }

        [Fact]
        public async Task ServerErrorShowsTheErrorAlertAndSkipsTheCaller()
        {
            Assert.Null(await Post("500"));
            Assert.Equal(new[] { "An error has occurred while processing your request. Please try again later." }, alerts.Messages);
        }

        [Fact]
        public async Task OfflineSendsNothingAndShowsTheOfflineAlert()
        {
            Connectivity.SetNetworkAccess(NetworkAccess.None);

            // "200" would succeed if it were sent, so an empty request list shows the offline
            // check stopped it.
            Assert.Null(await Post("200"));
            Assert.Empty(requests);
            Assert.Equal(new[] { "You are currently offline, and we could not retrieve your data. Please check your Internet connection and try reloading." }, alerts.Messages);
        }

        /// <summary>
        /// Keeps only the message of each alert and ignores titles and actions.
        /// </summary>
        class RecordingAlertView : IAlertView
        {
            public List<string> Messages { get; } = new List<string>();

            public void Show(string title, string message, string cancelTitle = "OK", Action cancelAction = null) => Messages.Add(message);

            public void ShowError(string message, string cancelTitle = "OK") => Messages.Add(message);
        }
    }
}
