/*
 * Runs each argument as a command against one shared tuning-service object. The platform command
 * prints the eligibility checker's answers, the iso commands go through the speed optimizer, and
 * running asks the query service. All of these objects are built, and the optimizer started,
 * inside the try before the first command, so a failure there also exits with 2.
 */
using System;
using Microsoft.Extensions.Logging;
using Overclocking.Plugin.Components;
using Overclocking.Plugin.Utilities;
using OverclockingXtuSdkWrapper;

namespace KAPSApi
{
    class MAIN
    {
        /// <summary>
        /// Header that Logger puts before each message.
        /// </summary>
        public static String DbgHdr = "KAPSApi: ";

        /// <summary>
        /// Printed for no arguments, for an unknown command and for a trailing running with no name
        /// after it; each of these exits with 1.
        /// </summary>
        private const String Usage = "usage: KAPSApi.exe (platform | iso-enable | iso-disable | iso-on | running NAME)...";

        /// <summary>
        /// Runs each argument as a command, in order. Answers go to standard output, logs to
        /// standard error. Returns 1 on a usage error and 2 when a job throws.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }

            // The Trace threshold sends every log level to standard error, so standard output
            // holds only the answer lines.
            using var loggerFactory = LoggerFactory.Create(builder =>
                builder.AddConsole(options => options.LogToStandardErrorThreshold = LogLevel.Trace));
            try
            {
                // Checker and optimizer share this object, so an ISO change made by one command is
                // seen by later commands of the same run. Its constructor reads the state file, so
                // a missing file ends the run with 2.
                var comInterface = new TuningServiceStandIn();
                var checker = new PlatformEligibilityChecker(new RegistryUtil(), loggerFactory.CreateLogger<PlatformEligibilityChecker>(), comInterface);
                var speedOptimizer = new SpeedOptimizer(loggerFactory.CreateLogger<SpeedOptimizer>(), comInterface);
                IQueryService queryService = new QueryService();
                speedOptimizer.Start();

                // Output of earlier commands stays printed when a later one stops the run: iso-on
                // bogus prints the ISO line, then usage, and exits 1.
                for (int i = 0; i < args.Length; i++)
                {
                    Logger.Instance.Log("Command: " + args[i]);
                    switch (args[i])
                    {
                        case "platform":
                            // IsPlatformSkuOCEligible fills the processor name.
                            bool skuEligible = checker.IsPlatformSkuOCEligible;
                            Console.WriteLine("Processor name: " + checker.ProcessorName);
                            Console.WriteLine("Platform SKU OC eligible: " + skuEligible);
                            Console.WriteLine("Platform OC supported: " + checker.IsPlatformOCSupported);
                            // NumOfBins is nullable; null, as when the service cannot give the bin
                            // count, prints unknown.
                            Console.WriteLine("Num of OC turbo bins: " + (checker.NumOfBins?.ToString() ?? "unknown"));
                            Console.WriteLine("ISO supported: " + checker.IsIsoSupported);
                            Console.WriteLine("System unlocked: " + checker.SystemUnlocked);
                            Console.WriteLine("Turbo Boost technology enabled: " + checker.IsTurboBoostTechnologyEnabled);
                            Console.WriteLine("System compatibility flags: " + String.Join(", ", checker.GetSystemCompatibilityFlags()));
                            break;
                        case "iso-enable":
                            Console.WriteLine("Enable ISO result: " + speedOptimizer.EnableSpeedOptimizer());
                            break;
                        case "iso-disable":
                            Console.WriteLine("Disable ISO result: " + speedOptimizer.DisableSpeedOptimizer());
                            break;
                        case "iso-on":
                            Console.WriteLine("ISO on: " + speedOptimizer.ISIsoOn());
                            break;
                        // The guard sends a running with no following argument to default; the
                        // pre-increment consumes the name so the loop does not run it as a
                        // command.
                        case "running" when i + 1 < args.Length:
                            String name = args[++i];
                            Console.WriteLine(name + " running: " + queryService.IsProcessRunning(name));
                            break;
                        default:
                            Console.Error.WriteLine(Usage);
                            return 1;
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                // Only the outer message is printed, so a wrapped service failure shows the
                // wrapper's text, not its inner cause.
                Console.Error.WriteLine(ex.Message);
                return 2;
            }
        }
    }
}
