/*
 * Tests the rules deciding whether a returning remembered user is asked for the PIN or logged out.
 * Each test first runs RememberedLogin in one phone process. Later runs share its device data, so
 * they start from that stored login. The first test times the away period. The second edits the
 * stored login count directly on disk before the next run.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    public class LoginStatusRuleTests
    {
        [Fact]
        public async Task ThePinIsAskedOnlyAfter120SecondsAway()
        {
            await using var session = await PhoneSession.Start();
            session.Run(PhoneSession.RememberedLogin);

            // Away without waiting, the user gets no PIN. Away for 121 seconds, the PIN is asked.
            // The third absence begins on the PIN page.
            var run = session.Run("type PIN 1234", "tap Continue", "pause", "resume", "pause", "wait 121", "resume",
                "pause", "wait 121", "resume", "type PIN 1234", "tap Continue");

            Assert.DoesNotContain("Enter your PIN", run.After("resume"));
            Assert.Contains("Enter your PIN", run.After("resume", 1));
            // Away again while the PIN page shows: one PIN still unlocks.
            Assert.Contains("Infants", run.Last);
            Assert.DoesNotContain("Enter your PIN", run.Last);
        }

        [Fact]
        public async Task AStoredLoginCountAtTheAllowanceCountsAsLoggedOut()
        {
            await using var session = await PhoneSession.Start();
            session.Run(PhoneSession.RememberedLogin);
            // Single requires exactly one JSON file under the device folder to hold CurrentUser.
            var preferences = Directory.GetFiles(session.DeviceData, "*.json", SearchOption.AllDirectories).Single(x => File.ReadAllText(x).Contains("CurrentUser"));
            var stored = JsonNode.Parse(File.ReadAllText(preferences));
            // CurrentUser is stored as a JSON string inside the JSON, so it is parsed again here
            // and serialized back in the next lines.
            var user = JsonNode.Parse((string)stored["CurrentUser"]);
            // Makes the login count equal to the session limit, the boundary case.
            user["LogCount"] = (string)user["SessionLimit"];
            stored["CurrentUser"] = user.ToJsonString();
            File.WriteAllText(preferences, stored.ToJsonString());

            // A run with no commands leaves only the start screen before quit.
            Assert.Contains("== Login ==", session.Run().Last);
        }
    }
}
