/*
 * Checks the start-up version gate and the login page. These cover the store-only screen for an
 * app below the backend's minimum version, login errors that keep the user on the login page, and
 * a remembered login that creates a PIN before the dashboard.
 */
using System.Threading.Tasks;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    public class StartAndLoginTests
    {
        [Fact]
        public async Task AnAppOlderThanTheMinimumShowsOnlyTheStoreButton()
        {
            // The backend gets a minimum version of 99.0, above the app's two-part version.
            await using var session = await PhoneSession.Start("--min-version", "99.0");

            var run = session.Run("tap Go to the Play Store");

            Assert.Contains("An update is required to continue.", run.After(""));
            Assert.DoesNotContain("Login", run.After(""));
            // The browser line shows the address the Browser stub was asked to open.
            Assert.Contains("browser: https://play.google.com/store/apps/details?id=com.daldarex.viewer", run.Last);
        }

        [Fact]
        public async Task MistakesKeepTheUserOnTheLoginPage()
        {
            await using var session = await PhoneSession.Start();

            // A missing password is tried first, then a wrong one, then an account whose allowance
            // is spent.
            var run = session.Run(
                "type Username parent1", "tap Login",
                "tap OK", "type Password wrong", "tap Login",
                "tap OK", "type Username usedup", "type Password Password1!", "tap Login");

            Assert.Contains("Please enter both a username and password and then try again.", run.After("tap Login"));
            Assert.Contains("Invalid username or password.", run.After("tap Login", 1));
            Assert.Contains("You have used today's login allowance.", run.Last);
            Assert.Contains("== Login ==", run.Last);
        }
    

        [Fact]
        public async Task ARememberedLoginCreatesAPinThenShowsTheDashboardAndTheStreamShieldIntroduction()
        {
            await using var session = await PhoneSession.Start();

            // Remember me is left on, so login goes through creating and confirming the PIN.
            var run = session.Run(
                "type Username parent1", "type Password Password1!", "tap Login",
                "type PIN 1234", "tap Continue", "type PIN 1234", "tap Continue");

            Assert.Contains("Create a PIN", run.After("tap Login"));
            Assert.Contains("Enter the PIN again", run.After("tap Continue"));
            Assert.Contains("= menu", run.Last);
            Assert.Contains("Infants", run.Last);
            Assert.Contains("--- popup ---\nStream Shield", run.Last);
        }
    }
}
