/*
 * Checks what a later phone run shows after an earlier run left its login in the shared device
 * data. A remembered user is asked for the PIN. A user who is not remembered is logged out.
 * Enabled biometrics unlock with a finger, and logout forgets both account and PIN.
 */
using System.Threading.Tasks;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    public class ReturnTests
    {
        [Fact]
        public async Task ARememberedUserComingBackIsAskedForThePin()
        {
            await using var session = await PhoneSession.Start();
            session.Run(PhoneSession.RememberedLogin);

            // The wrong PIN 9999 comes first and is dismissed with OK before the right PIN is
            // entered.
            var run = session.Run("type PIN 9999", "tap Continue", "tap OK", "type PIN 1234", "tap Continue");

            Assert.Contains("Enter your PIN", run.After(""));
            Assert.Contains("The PIN you entered is not correct.", run.After("tap Continue"));
            Assert.Contains("Infants", run.Last);
            Assert.DoesNotContain("Enter your PIN", run.Last);
        }

        [Fact]
        public async Task AUserWhoIsNotRememberedComesBackLoggedOut()
        {
            await using var session = await PhoneSession.Start();
            // Tapping Remember me switches it off, so nothing is kept for the next run.
            session.Run("type Username parent1", "type Password Password1!", "tap Remember me", "tap Login", "tap Got It");

            Assert.Contains("== Login ==", session.Run().Last);
        }

        [Fact]
        public async Task TheFingerprintUnlocksWhenTurnedOnInTheMenu()
        {
            await using var session = await PhoneSession.Start();
            session.Run(PhoneSession.RememberedLogin);
            // This run turns on biometric unlock from the menu, so the next run starts on the
            // unlock prompt.
            session.Run("type PIN 1234", "tap Continue", "tap menu", "tap swEnableBioAuth");

            var run = session.Run("finger wrong", "finger ok");

            Assert.Contains("?? Unlock", run.After(""));
            // A wrong finger leaves the unlock prompt in place.
            Assert.Contains("?? Unlock", run.After("finger wrong"));
            Assert.Contains("Infants", run.Last);
            Assert.DoesNotContain("Enter your PIN", run.Last);
        }

        [Fact]
        public async Task LogoutForgetsTheAccountAndItsPin()
        {
            await using var session = await PhoneSession.Start();
            session.Run(PhoneSession.RememberedLogin);

            var run = session.Run("type PIN 1234", "tap Continue", "tap menu", "tap Logout");
            var again = session.Run("type Username parent1", "type Password Password1!", "tap Login");

            Assert.Contains("== Login ==", run.Last);
            Assert.Contains("== Login ==", again.After(""));
            // The old PIN was forgotten, so logging in again asks for a new one.
            Assert.Contains("Create a PIN", again.Last);
        }
    }
}
