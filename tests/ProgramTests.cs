/*
 * Checks the whole program from outside: Run starts the built KAPSApi.exe under mono with the
 * given arguments and returns its exit code, standard output and standard error. The registry
 * argument becomes MONO_REGISTRY_PATH, so relative folders such as stubs/registry resolve against
 * Root, and a non-null state path becomes TUNING_SERVICE. Tests that need their own registry or
 * state file write it into a fresh folder from TempFolder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace KAPSApi.Tests
{
    /// <summary>
    /// Runs the built program as the README's start command does, from the project's root with
    /// the shipped registry folder and state file unless a test hands in its own. Each run is its
    /// own process, so the checker's static answers start empty.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// BaseDirectory is the test build output; four parent steps climb from there to the folder
        /// the runs start in.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        private static (int ExitCode, string Output, string Error) Run(string registry, string? state, params string[] args)
        {
            // Only the exe path is quoted; the arguments are joined with bare spaces, so a test
            // argument must hold no spaces or quotes.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KAPSApi.exe") + "\" " + string.Join(" ", args))
            {
                WorkingDirectory = Root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            // Cleared first so a TUNING_SERVICE in the runner's own environment cannot leak in; a
            // null state then leaves the program on its default file.
            info.EnvironmentVariables.Remove("TUNING_SERVICE");
            if (state is not null)
                info.EnvironmentVariables["TUNING_SERVICE"] = state;
            using var process = Process.Start(info);
            // Standard error is drained asynchronously while standard output is read to its end,
            // so a full error pipe cannot stall the child while the test waits on output.
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output, error.Result);
        }

        private static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void PlatformReportsTheShippedMachine()
        {
            var (exitCode, output, _) = Run("stubs/registry", null, "platform");

            Assert.Equal(0, exitCode);
            Assert.Equal(string.Join(Environment.NewLine,
                "Processor name: Intel(R) Core(TM) Ultra 9 285K",
                "Platform SKU OC eligible: True",
                "Platform OC supported: True",
                "Num of OC turbo bins: 2",
                "ISO supported: True",
                "System unlocked: True",
                "Turbo Boost technology enabled: True",
                "System compatibility flags: NONE", ""), output);
        }

        [Theory]
        [InlineData("Intel(R) Core(TM) Ultra 7 265KF", true)]
        [InlineData("Intel(R) Core(TM) Ultra 9 275HX", true)]
        [InlineData("Intel(R) Core(TM) Ultra 5 200K", false)]
        [InlineData("Intel(R) Core(TM) Ultra 5 125HX", false)]
        [InlineData("Intel(R) Core(TM) Ultra 9 285", false)]
        [InlineData(null, false)]
        public void PlatformSkuEligibilityFollowsTheRegistryProcessorName(string? name, bool eligible)
        {
            string registry = TempFolder();
            // Written only for a named processor; the null row leaves the folder empty, so the
            // processor key is absent altogether.
            if (name is not null)
            {
                string key = Directory.CreateDirectory(Path.Combine(registry, "LocalMachine/hardware/description/system/centralprocessor/0")).FullName;
                File.WriteAllText(Path.Combine(key, "values.xml"),
                    "<values>\n<value name=\"ProcessorNameString\"\ntype=\"string\">" + name + "</value>\n</values>\n");
            }

            var (_, output, _) = Run(registry, null, "platform");

            // Only the first two lines are checked. For the null row the expected name is empty,
            // since concatenating null gives an empty string, and the bool prints as True or
            // False.
            Assert.StartsWith("Processor name: " + name + Environment.NewLine + "Platform SKU OC eligible: " + eligible + Environment.NewLine, output);
        }

        [Fact]
        public void IsoCommandsTurnTheProfileOnAndOff()
        {
            // All four commands share one process, so the enable is seen by the first iso-on and
            // the disable by the second.
            var (exitCode, output, _) = Run("stubs/registry", null, "iso-enable", "iso-on", "iso-disable", "iso-on");

            Assert.Equal(0, exitCode);
            Assert.Equal(string.Join(Environment.NewLine,
                "Enable ISO result: 0", "ISO on: True", "Disable ISO result: 0", "ISO on: False", ""), output);
        }

        [Fact]
        public void RunningTellsWhetherAProcessRuns()
        {
            // Kept alive across the run and killed after it, so a process named sleep exists while
            // KAPSApi looks.
            using var sleep = Process.Start("sleep", "30");

            var (_, output, _) = Run("stubs/registry", null, "running", "sleep", "running", "no-such-process");

            sleep.Kill();
            Assert.Equal("sleep running: True" + Environment.NewLine + "no-such-process running: False" + Environment.NewLine, output);
        }

        [Fact]
        public void LoggerWritesItsStartAndEachCommandBehindTheHeader()
        {
            var (_, _, error) = Run("stubs/registry", null, "iso-on");

            // The header comes before a twelve-hour time with milliseconds, and lines end in a
            // bare newline.
            Assert.Matches(@"KAPSApi: \[\d\d:\d\d:\d\d\.\d{3} [AP]M\] Log started\.\n", error);
            Assert.Contains("KAPSApi: Command: iso-on\n", error);
        }

        [Fact]
        public void UnknownCommandGivesUsage()
        {
            var (exitCode, output, error) = Run("stubs/registry", null, "bogus");

            Assert.Equal(1, exitCode);
            Assert.Equal("", output);
            Assert.Contains("usage:", error);
        }

        [Fact]
        public void ServiceThatCannotAnswerEndsTheRunWithTheWrappedMessage()
        {
            string state = Path.Combine(TempFolder(), "state.ini");
            // The state holds only IsoSupported, so the service throws on any other key; the run
            // must end with 2 and print the wrapper's message.
            File.WriteAllText(state, "IsoSupported=true\n");

            var (exitCode, _, error) = Run("stubs/registry", state, "iso-on");

            Assert.Equal(2, exitCode);
            Assert.Contains("Query for IS ISO ON failed\n", error);
        }
    }
}
