/*
 * Turns the Speed Optimizer on or off through the overclocking COM interface and reports an
 * integer status code. Both paths first ask the interface whether the feature is supported and
 * return 3 when it is not. Otherwise they read or change the state and log the outcome. Any
 * exception is logged and rethrown wrapped in a new Exception that keeps the original as its inner
 * exception. Start only writes a log entry.
 */
using System;
using Overclocking.Plugin;
using OverclockingXtuSdkWrapper;
using Microsoft.Extensions.Logging;


namespace Overclocking.Plugin.Components
{
    public class SpeedOptimizer
    {
        private readonly IOverclockingComInterface _ocComInterface;
        private readonly ILogger<SpeedOptimizer> _logger;

        public SpeedOptimizer(ILogger<SpeedOptimizer> logger, IOverclockingComInterface ocComInterface)
        {
            _logger = logger;
            _ocComInterface = ocComInterface;
        }

        public void Start()
        {
            _logger.LogInformation("Speed Optimizer started");
        }

        /// <summary>
        /// Asks the COM interface directly on each call, without the caching
        /// PlatformEligibilityChecker uses.
        /// </summary>
        public bool IsISOSupported()
        {
            return _ocComInterface.IsISOSupported();
        }

        /// <summary>
        /// Returns 3 when unsupported, the current status when it is 1 or 2, the EnableISO result
        /// when the status is 5, and otherwise the status unchanged with no enable attempt; for
        /// example, status 5 followed by EnableISO returning 0 gives 0.
        /// </summary>
        public int EnableSpeedOptimizer()
        {
            _logger.LogInformation("Speed Optimizer : Enable ISO - Attempting to validate and Turn on ISO");

            int result;

            try
            {
                if (!IsISOSupported())
                {
                    // Enable ISO - The Platform is not eligible for the Speed Optimizer.
                    result = 3;
                    _logger.LogWarning("Speed Optimizer : Enable ISO - Speed Optimizer not supported");
                }
                else
                {
                    // Only status 5 leads to an enable attempt; every other status is passed back
                    // to the caller as it is.
                    int isoResult = _ocComInterface.GetISOStatus();

                    if (isoResult == 1 || isoResult == 2) // Enabling - ISO Already ON or Being Optimized
                    {
                        _logger.LogWarning("Speed Optimizer : Enable ISO - Speed Optimizer already optimized");
                        result = isoResult;
                    }
                    else if (isoResult == 5) // Enabling - ISO is OFF
                    {
                        _logger.LogInformation("Speed Optimizer : Enable ISO - Enabling ISO");

                        int tuneResult = _ocComInterface.EnableISO();

                        _logger.LogInformation($"Speed Optimizer : Enable ISO - ISO Tune Result = {tuneResult}");

                        result = tuneResult;
                    }
                    else
                    {
                        result = isoResult;
                    }
                }

                _logger.LogInformation($"Speed Optimizer : Enable ISO - ISO Result = {result}");

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Speed Optimizer : Exception occured while enabling ISO: {ExceptionMessage}", ex.Message);
                throw new Exception("Enabling ISO Failed", ex);
            }
        }

        /// <summary>
        /// Calls DisableISO whenever the feature is supported, without reading the status first.
        /// Results 6 and 0 are returned as they are.
        /// </summary>
        public int DisableSpeedOptimizer()
        {
            _logger.LogInformation("Speed Optimizer : Disable ISO - Attempting to turn off ISO");

            int result;

            try
            {
                if (!IsISOSupported())
                {
                    // Disable ISO - The Platform is not eligible for the Speed Optimizer.
                    result = 3;

                    _logger.LogWarning("Speed Optimizer : Disable ISO - Speed Optimizer not supported");
                }
                else
                {
                    int tuneResult = _ocComInterface.DisableISO();

                    _logger.LogInformation($"Speed Optimizer : Disable ISO - ISO Tune Result = {tuneResult}");

                    if (tuneResult == 6) // Disabling - ISO already Off
                    {
                        _logger.LogWarning("Speed Optimizer : Disable ISO - ISO already Off");
                        result = tuneResult;
                    }
                    else if (tuneResult == 0) // The ISO Disable task was scheduled successfully.
                    {
                        _logger.LogInformation("Speed Optimizer : Disable ISO - Successfully disabled Intel Speed Optimizer");
                        result = tuneResult;
                    }
                    else
                    {
                        // Any other DisableISO result is discarded, and a fresh status reading is
                        // returned in its place.
                        result = _ocComInterface.GetISOStatus();
                    }
                }
                
                _logger.LogInformation($"Speed Optimizer : Disable ISO - ISO Result = {result}");

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception occured while disabling ISO: {ExceptionMessage}", ex.Message);
                throw new Exception("Disabling ISO Failed", ex);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace the query; COM failures are logged and rethrown
        /// wrapped, with the original as the inner exception.
        /// </summary>
        public virtual bool ISIsoOn()
        {
            try
            {
                return _ocComInterface.IsIsoOn();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception occured while querying for ISO Status ON: {ExceptionMessage}", ex.Message);
                throw new Exception("Query for IS ISO ON failed", ex);
            }
        }
    }
}
