/*
 * Runs each phone program as a child dotnet process against a backend started in this process. Run
 * passes the backend address and the session's device folder through environment variables, writes
 * the commands to standard input and parses standard output into a PhoneRun. Every Run in one
 * session shares the device folder, so a later run sees what an earlier one stored. DisposeAsync
 * stops the backend and deletes that folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using ViewerApi;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    // The backend replacement on a free loopback port and a fresh phone storage; Run starts the
    // phone stand-in with the user's commands and keeps the screen it showed after each one.
    public sealed class PhoneSession : IAsyncDisposable
    {
        readonly WebApplication backend;
        /// <summary>
        /// A GUID makes the folder unique per session, so parallel tests do not share phone
        /// storage.
        /// </summary>
        public readonly string DeviceData = Path.Combine(Path.GetTempPath(), "daldarex-test-" + Guid.NewGuid().ToString("N"));

        // parent1 logs in with Remember me on and creates the PIN 1234.
        public static readonly string[] RememberedLogin =
        {
            "type Username parent1", "type Password Password1!", "tap Login",
            "type PIN 1234", "tap Continue", "type PIN 1234", "tap Continue", "tap Got It",
        };

        PhoneSession(WebApplication backend)
        {
            this.backend = backend;
        }

        public ViewerStore Backend => ViewerApiServer.StoreOf(backend);

        public string BaseUrl => ViewerApiServer.BaseUrl(backend) + "/";

        public static async Task<PhoneSession> Start(params string[] backendArguments)
        {
            // Port 0 lets the OS choose a port. Extra arguments, such as "--min-version 99.0", go
            // to the backend.
            var backend = ViewerApiServer.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(backendArguments).ToArray());
            await backend.StartAsync();
            return new PhoneSession(backend);
        }

        public PhoneRun Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Phone.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["DALDAREX_API"] = BaseUrl;
            // The SecureStorage stub reads DEVICE_DATA, so secure values land in this session's
            // folder too.
            start.Environment["DEVICE_DATA"] = DeviceData;
            using var phone = Process.Start(start);
            // Standard error is read asynchronously while standard output is read to the end, so
            // neither pipe can fill and block the child.
            var errors = phone.StandardError.ReadToEndAsync();
            // "quit" is always appended so the phone exits, and closing the input ends what it can
            // read.
            phone.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            phone.StandardInput.Close();
            var output = phone.StandardOutput.ReadToEnd();
            phone.WaitForExit();
            // Any unhandled exception in the phone fails the calling test.
            Assert.DoesNotContain("Unhandled exception", errors.Result);
            return new PhoneRun(output);
        }

        public async ValueTask DisposeAsync()
        {
            await backend.StopAsync();
            await backend.DisposeAsync();
            if (Directory.Exists(DeviceData))
            {
                Directory.Delete(DeviceData, true);
            }
        }
    }

    public sealed class PhoneRun
    {
        /// <summary>
        /// The screens in the order shown, each paired with the command that preceded it.
        /// </summary>
        readonly List<(string Command, string Screen)> screens = new List<(string, string)>();

        public PhoneRun(string output)
        {
            var command = "";
            foreach (var block in output.Split('\n'))
            {
                // A line starting with "> " echoes a command. For "== Login ==\n> tap Login\nX",
                // the entries are ("", "== Login ==\n") and ("tap Login", "X\n").
                if (block.StartsWith("> "))
                {
                    command = block.Substring(2).Trim();
                    screens.Add((command, ""));
                }
                else if (screens.Count > 0)
                {
                    screens[screens.Count - 1] = (command, screens[screens.Count - 1].Screen + block + "\n");
                }
                else
                {
                    // Only the first line before any command creates the "" entry; later lines
                    // append to it through the branch above.
                    screens.Add(("", block + "\n"));
                }
            }
        }

        // What the phone showed after the given command (its first use by default), or at start for "".
        public string After(string command, int use = 0) => screens.Where(x => x.Command == command).ElementAt(use).Screen;

        /// <summary>
        /// The screen printed after quit is skipped.
        /// </summary>
        public string Last => screens.Last(x => x.Command != "quit").Screen;
    }
}
