/*
 * Drives the registration flow in the phone program for a parent and for a relative, and for input
 * that must keep the user on the same step. Screens after repeated commands are told apart by
 * their use index. The backend store's Registrations show what was submitted.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// Entries for the details step shared by both paths, ending with "tap Next".
        /// </summary>
        static readonly string[] Details =
        {
            "type Address 1 Main St", "type City Baton Rouge", "pick State Louisiana", "type Zip 70801",
            "type Email ann@example.com", "type Verify Email ann@example.com", "type Mobile 2255550134", "tap Next",
        };

        /// <summary>
        /// Searches the preschool list for "sunny" and picks the one match by name.
        /// </summary>
        static readonly string[] Preschool = { "tap Select a Preschool", "type Preschool name sunny", "tap Sunny Days Preschool" };

        [Fact]
        public async Task AParentRegistersWithTheChosenCameras()
        {
            await using var session = await PhoneSession.Start();

            // "tap +" raises the child count to two. "back" returns from the account step to the
            // details step to check that they were kept.
            var run = session.Run(new[] { "tap Register", "type First Name Ann", "type Last Name Lee", "tap +", "tap Next" }
                .Concat(Details)
                .Concat(new[] { "back", "tap Next", "type Username annlee", "type Password secret1", "type Child #1 Max Lee", "type Child #2 Mia Lee" })
                .Concat(Preschool)
                .Concat(new[] { "tap Terms of Service", "tap Done", "tap Privacy Policy", "tap Done", "tap Next", "tap Toddlers", "tap Pre-K", "tap Done", "tap Awesome!" })
                .ToArray());

            Assert.Contains("{Country: US}", run.After("tap Next"));
            // The second "tap Next" leads to the account step, where the second child's name is
            // still empty.
            Assert.Contains("[Child #2: First and Last name: ]", run.After("tap Next", 1));
            Assert.Contains("{Country: US} (2 choices)\n{State: Louisiana} (51 choices)", run.After("back"));
            Assert.Contains("== Terms of Service ==", run.After("tap Terms of Service"));
            Assert.Contains("== Your Account ==", run.After("tap Done"));
            // The fourth "tap Next" reaches the camera step. The third "tap Done", after the terms
            // and privacy pages, submits.
            Assert.Contains("(Select Above)", run.After("tap Next", 3));
            Assert.Contains("Your account is now being processed and pending approval.", run.After("tap Done", 2));
            Assert.Contains("== Login ==", run.Last);
            var registration = session.Backend.Registrations.Single();
            // The backend must record exactly one registration, with its kind, username and center
            // id.
            Assert.Equal(("Parent", "annlee", 1), (registration.Kind, registration.Username, registration.CenterId));
        }

        [Fact]
        public async Task ARelativeRegistersWithTheParentsNames()
        {
            await using var session = await PhoneSession.Start();

            var run = session.Run(new[]
                {
                    "tap Register", "tap Relative", "type First Name Bo", "type Last Name Lee", "type Parent First Name Ann",
                    "type Parent Last Name Lee", "type Parent Email ann@example.com", "type Relation Uncle", "tap Next",
                }
                .Concat(Details)
                .Concat(new[] { "type Username bolee", "type Password secret1" })
                .Concat(Preschool)
                .Concat(new[] { "tap Submit" })
                .ToArray());

            // The relative path has no child count on its first step and no child names on the
            // account step, and it ends with Submit.
            Assert.DoesNotContain("Number of Children", run.After("tap Relative"));
            Assert.DoesNotContain("Child #1", run.After("tap Next", 1));
            Assert.Contains("Your account is now being processed and pending approval.", run.Last);
            var registration = session.Backend.Registrations.Single();
            Assert.Equal(("Relative", "bolee", 1), (registration.Kind, registration.Username, registration.CenterId));
        }

        [Fact]
        public async Task MistakesKeepTheUserOnTheStep()
        {
            await using var session = await PhoneSession.Start();

            // In order, the entries are: an empty first step, then a mismatched verify email, then
            // a username the backend rejects on the final Next.
            var run = session.Run(new[]
                {
                    "tap Register", "tap Next", "tap OK", "type First Name Ann", "type Last Name Lee", "tap Next",
                    "type Address 1 Main St", "type City Baton Rouge", "pick State Louisiana", "type Zip 70801",
                    "type Email ann@example.com", "type Verify Email ann@example.org", "type Mobile 2255550134", "tap Next", "tap OK",
                    "type Verify Email ann@example.com", "tap Next", "type Username parent1", "type Password secret1", "type Child #1 Max Lee",
                }
                .Concat(Preschool)
                .Concat(new[] { "tap Next" })
                .ToArray());

            Assert.Contains("First Name should not be empty.", run.After("tap Next"));
            Assert.Contains("Email Address and Verify Email Address do not match.", run.After("tap Next", 2));
            // The third "tap Next" is the mismatch, which keeps the user on the details step.
            Assert.Contains("== Your Details ==", run.After("tap Next", 2));
            Assert.Contains("This username is already taken.", run.Last);
            Assert.Contains("== Your Account ==", run.Last);
            // The rejected attempt leaves no registration behind.
            Assert.Empty(session.Backend.Registrations);
        }
    }
}
