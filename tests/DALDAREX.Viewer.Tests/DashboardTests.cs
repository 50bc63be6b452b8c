/*
 * Drives the phone program through PhoneSession against the backend replacement, checking each
 * screen the phone showed after a command. Each test logs in with the Login helper and then
 * exercises one dashboard behaviour: the menu and its allowance, camera playback and its session
 * window, orientation, screenshot and recording detection, and offline use. Some tests also check
 * what the backend store recorded.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    public class DashboardTests
    {
        /// <summary>
        /// Tapping Remember me switches it off (RememberedLogin leaves it on), so these logins skip
        /// the PIN pages and go straight to the dashboard.
        /// </summary>
        static string[] Login(string username, params string[] then) =>
            new[] { "type Username " + username, "type Password Password1!", "tap Remember me", "tap Login", "tap Got It" }.Concat(then).ToArray();

        [Fact]
        public async Task TheMenuShowsTheUsersAllowanceAndExplainsIt()
        {
            await using var session = await PhoneSession.Start();

            var run = session.Run(Login("parent1", "tap menu", "tap btnLoginAllowanceInfo", "tap OK", "tap swEnableBioAuth", "tap Support"));

            var menu = run.After("tap menu");
            Assert.Contains("Jane Doe!", menu);
            Assert.Contains("Sunny Days Preschool", menu);
            // The first login of the run shows as 1 of an allowance of 5.
            Assert.Contains("1 of 5", menu);
            Assert.Contains("30 min", menu);
            // Biometric unlock starts off, and a tap turns it on.
            Assert.Contains("<off> swEnableBioAuth", menu);
            Assert.Contains("The Login Allowance feature is designed", run.After("tap btnLoginAllowanceInfo"));
            Assert.Contains("== Menu ==", run.After("tap OK"));
            Assert.Contains("<on> swEnableBioAuth", run.After("tap swEnableBioAuth"));
            Assert.Contains("Room Request", run.Last);
        }

        [Fact]
        public async Task ACameraPlaysUntilTheSessionWindowCloses()
        {
            await using var session = await PhoneSession.Start();

            // The user watches for 20 seconds and then goes back to the menu. The following
            // 45-second wait outlasts the session window.
            var run = session.Run(Login("shortsession", "tap Butterflies", "wait 20", "tap menu", "back", "wait 45", "tap OK"));

            Assert.Contains("(loading indicator)", run.After("tap Butterflies"));
            Assert.Contains("still image", run.After("tap Butterflies"));
            Assert.Contains("/app/streams/201.mp4 (playing)", run.After("wait 20"));
            // Exactly one session report is expected, with the seconds the backend recorded for
            // it.
            Assert.Equal(new[] { ("shortsession", 16) }, session.Backend.SessionReports.Select(x => (x.UserEmail, x.SessionSeconds)));
            Assert.Contains("Session Expired", run.After("wait 45"));
            Assert.Contains("== Login ==", run.Last);
        }

        [Fact]
        public async Task ACountedSessionEndsOnReturnAndShowsInTheMenu()
        {
            await using var session = await PhoneSession.Start();

            // A counted session is ended by the pause and resume, after which the menu shows 2 of
            // 5, one more than after the login alone.
            var run = session.Run(Login("parent1", "tap Infants", "wait 18", "pause", "resume", "tap menu"));

            Assert.Contains("android.resource://", run.After("resume"));
            Assert.Contains("2 of 5", run.Last);
        }

        [Fact]
        public async Task LandscapeFillsTheScreenWithTheVideo()
        {
            await using var session = await PhoneSession.Start();

            // The first rotate happens on the dashboard. The second happens while a camera plays,
            // and After with use 1 picks that second one.
            var run = session.Run(Login("parent1", "rotate landscape", "tap Infants", "tap Support", "rotate landscape", "rotate portrait", "tap protected"));

            Assert.Contains("the app keeps the screen portrait", run.After("rotate landscape"));
            var landscape = run.After("rotate landscape", 1);
            Assert.Contains("(landscape)", landscape);
            Assert.Contains("/app/streams/101.mp4", landscape);
            Assert.DoesNotContain("= menu", landscape);
            Assert.DoesNotContain("Toddlers", landscape);
            Assert.DoesNotContain("Room Request", landscape);
            Assert.Contains("Toddlers", run.After("rotate portrait"));
            // Tapping protected content shows the Stream Shield popup.
            Assert.Contains("--- popup ---\nStream Shield", run.Last);
        }

        [Fact]
        public async Task AScreenshotLogsOutAndIsReported()
        {
            await using var session = await PhoneSession.Start();

            var run = session.Run(Login("parent1", "screenshot"));

            Assert.Contains("Screenshot Detected", run.Last);
            Assert.Contains("== Login ==", run.Last);
            // The screenshot must produce exactly one violation, naming the user and the center.
            Assert.Equal(("parent1", "Sunny Days Preschool"), session.Backend.Violations.Select(x => (x.UserName, x.CenterName)).Single());
        }

        [Fact]
        public async Task ScreenRecordingWarnsOnlyWhileLoggedIn()
        {
            await using var session = await PhoneSession.Start();

            // Recording is switched on before login, where it raises no popup. It is switched off
            // and on again after login to check that the popup comes back.
            var run = session.Run(
                "record on", "type Username parent1", "type Password Password1!", "tap Remember me", "tap Login", "tap Close", "tap Got It",
                "record off", "record on");

            Assert.DoesNotContain("--- popup ---", run.After("record on"));
            Assert.Contains("--- popup ---\nScreen Recording Detected", run.After("tap Login"));
            Assert.Contains("--- popup ---\nStream Shield", run.After("tap Close"));
            Assert.DoesNotContain("--- popup ---", run.After("record off"));
            Assert.Contains("--- popup ---\nScreen Recording Detected", run.Last);
        }

        [Fact]
        public async Task OfflineTheAppSaysSoAndSendsNothing()
        {
            await using var session = await PhoneSession.Start();

            // The first login fails while offline. After "tap OK" and "network on", the second
            // login succeeds. Going offline before "tap Done" must keep the room request from
            // reaching the backend.
            var run = session.Run(
                "network off", "type Username parent1", "type Password Password1!", "tap Remember me", "tap Login", "tap OK",
                "network on", "tap Login", "tap Got It", "tap Support", "tap Room Request", "tap Playground", "network off", "tap Done");

            Assert.Contains("You are currently offline", run.After("tap Login"));
            // The second "tap Login" is the one made online.
            Assert.Contains("Infants", run.After("tap Login", 1));
            Assert.Contains("You are currently offline", run.Last);
            Assert.Empty(session.Backend.ViewingChangeRequests);
        }
    }
}
