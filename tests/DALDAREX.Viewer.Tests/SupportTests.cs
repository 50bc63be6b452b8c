/*
 * Runs scripted taps, typed fields, waits and network switches through a simulated phone session.
 * The tests then check the screen text recorded after given steps and what the fake backend
 * stored. Each script starts with the same login-to-Support prefix built by InSupport. Where a
 * step repeats, the second argument of After picks a later occurrence: the unindexed call reads
 * the first.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    public class SupportTests
    {
        /// <summary>
        /// Logs in with remembered credentials, dismisses the welcome dialog and opens Support,
        /// then appends the test's own steps so every scenario starts on the Support screen.
        /// </summary>
        static string[] InSupport(params string[] then) =>
            new[] { "type Username parent1", "type Password Password1!", "tap Remember me", "tap Login", "tap Got It", "tap Support" }.Concat(then).ToArray();

        [Fact]
        public async Task TheFaqListsTheQuestionsAndOpensAnAnswer()
        {
            await using var session = await PhoneSession.Start();

            var run = session.Run(InSupport("tap FAQ", "tap How many people can register in my family?"));

            // Only lines starting with "- " count as FAQ entries, so exactly nine questions must
            // be listed after opening the FAQ.
            Assert.Equal(9, run.After("tap FAQ").Split('\n').Count(x => x.StartsWith("- ")));
            Assert.Contains("How many people can register in my family?", run.Last);
            // Once an answer is open, the other question bullets must no longer be shown.
            Assert.DoesNotContain("- Why are there set logins", run.Last);
        }

        [Fact]
        public async Task ASupportTicketIsCheckedSentAndLimitedToOneADay()
        {
            await using var session = await PhoneSession.Start();

            // The four Submit taps are, in order: an empty reason, an invalid email, an offline
            // send needing two OK dismissals, and a successful online send. The Support Ticket
            // screen is then reopened to try a second ticket the same day.
            var run = session.Run(InSupport(
                "tap Support Ticket", "tap Submit", "tap OK", "type Ticket Reason The Infants camera is dark.", "type Email jane", "tap Submit", "tap OK",
                "type Email jane.doe@example.com", "network off", "tap Submit", "tap OK", "tap OK", "network on", "tap Submit", "tap OK", "tap Support Ticket", "type Ticket Reason Still dark.", "tap Submit"));

            Assert.Contains("[Name: Jane Doe]", run.After("tap Support Ticket"));
            Assert.Contains("[Preschool: Sunny Days Preschool]", run.After("tap Support Ticket"));
            Assert.Contains("Ticket Reason should not be empty.", run.After("tap Submit"));
            Assert.Contains("Please enter a valid email address.", run.After("tap Submit", 1));
            // The third Submit happened with the network off, so it must report failure and no
            // success.
            Assert.Contains("Your support ticket was not sent.", run.After("tap Submit", 2));
            Assert.DoesNotContain("submitted successfully", run.After("tap Submit", 2));
            Assert.Contains("Your support ticket has been submitted successfully.", run.After("tap Submit", 3));
            Assert.Contains("Already Submitted", run.Last);
            // Only the first reason reaches the backend; the later "Still dark." attempt is
            // stopped by the daily limit.
            Assert.Equal("The Infants camera is dark.", session.Backend.SupportTickets.Single().TicketReason);
        }

        [Fact]
        public async Task LiveChatOpensWithTheUsersNameAndEmail()
        {
            await using var session = await PhoneSession.Start();

            var run = session.Run(InSupport("tap Live Chat"));

            // The user's name and email go into the query string URL-encoded, with the space as
            // %20 and the @ as %40.
            Assert.Contains("web: https://api.streamviewer.example/app/live-chat?name=Jane%20Doe&email=jane.doe%40example.com", run.Last);
        }

        [Fact]
        public async Task ARoomRequestSendsTheChosenRoomsOnceADay()
        {
            await using var session = await PhoneSession.Start();

            var run = session.Run(InSupport(
                "tap Room Request", "type Filter play", "wait 1", "tap Playground", "network off", "tap Done", "tap OK", "network on", "tap Done", "tap Awesome!",
                "tap Room Request", "tap Infants", "tap Done"));

            // Infants is already marked selected when the screen first opens.
            Assert.Contains("Infants  (selected)", run.After("tap Room Request"));
            Assert.Contains("Playground\n", run.After("tap Room Request"));
            // The "play" filter hides every room whose name does not match, including Infants.
            Assert.DoesNotContain("Infants", run.After("wait 1"));
            // The first Done tap is made offline, so no processing message may appear until the
            // second Done, made online.
            Assert.Contains("You are currently offline", run.After("tap Done"));
            Assert.DoesNotContain("Your Room Request is now being processed", run.After("tap Done"));
            Assert.Contains("Your Room Request is now being processed", run.After("tap Done", 1));
            Assert.Contains("Infants", run.After("tap Awesome!"));
            Assert.Contains("Already Submitted", run.Last);
            // One request is stored with the preselected rooms plus Playground, joined by ", ".
            // The Infants tap after reopening the screen did not send a second request.
            Assert.Equal("Infants, Toddlers, Pre-K, Playground", session.Backend.ViewingChangeRequests.Single().Classes);
        }
    }
}
