/*
 * Decides whether the machine can overclock by combining a processor-name match with capability
 * queries to the overclocking COM interface. The name comes from WMI, or from a registry value if
 * WMI gives nothing. It is normalized and then matched against a Core Ultra model pattern. Each
 * capability property queries its COM method on first read and caches the answer in a static
 * field, so every instance shares it for the life of the process. Failed queries are cached as
 * false, except the bin count, which stays null and is asked again; ProcessorName is filled only
 * after IsPlatformSkuOCEligible has been read.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Overclocking.Plugin.Components;
using Overclocking.Plugin.Utilities;
using OverclockingXtuSdkWrapper;
using OverclockingXtuSdkWrapper.Enum;

namespace Overclocking.Plugin.Components
{
    public class PlatformEligibilityChecker
    {
        #region Private Members
        /// <summary>
        /// Static and empty until IsPlatformSkuOCEligible first runs the check; it then holds the
        /// name as read, before trademark symbols are stripped, and stays empty if no name was
        /// found.
        /// </summary>
        private static string _processorName = string.Empty;
        private readonly RegistryUtil _regUtil;
        private readonly ILogger<PlatformEligibilityChecker> _logger;
        private readonly IOverclockingComInterface _comInterface;

        #endregion
        /// <summary>
        /// Static caches where null means not yet queried; because they are static, a later
        /// instance built with a different COM interface still gets the answers cached through the
        /// first one.
        /// </summary>
        private static bool? _isPlatformISOEligible;
        private static bool? _isPlatformSkuOCEligible;
        private static bool? _isPlatformOCsupported;
        private static bool? _isISOSupported;
        private static bool? _systemUnlocked;
        private static bool? _turboBoostTechnologyEnabled;
        private static int? _numOfBins;

        public PlatformEligibilityChecker
        (
            RegistryUtil regUtil,
            ILogger<PlatformEligibilityChecker> logger,
            IOverclockingComInterface comInterface
        )
        {
            _regUtil = regUtil;
            _logger = logger;
            _comInterface = comInterface;
        }

        /// <summary>
        /// Returns true only when a processor name was found and its normalized form matches the
        /// pattern; an exception is logged and gives false. The out parameter carries the raw name,
        /// or stays empty when none was found.
        /// </summary>
        private bool VerifyIfPlatformEligible(out string processorNameResult)
        {
            processorNameResult = string.Empty;

            try
            {
                string processorName = GetProcessorNameFromWmi();

                if (processorName is not null)
                {
                    // Matches names starting with Intel Core Ultra 5, 7 or 9, then a three-digit
                    // model that is not 200 and does not begin with 0 or 1, ending in K, KF or HX;
                    // with IgnoreCase, 285K and 265KF match while 155H and 200K do not.
                    string coreUltraQualifier = @"^Intel Core Ultra [579] \b(?!200|[01]\d{2})\d{3}(K|KF|HX)\b";
                    // The caller gets the name before cleanup, so ProcessorName shows it as the
                    // platform reports it.
                    processorNameResult = processorName;

                    // Trademark markers become spaces, then the space replacements collapse the
                    // doubles so the text fits the single spaces in the pattern: Intel(R) Core(TM)
                    // Ultra 9 285K becomes Intel Core Ultra 9 285K. Each Replace is one pass, so a
                    // leftover run of three spaces shrinks only to two.
                    processorName = processorName.Replace("(TM)", " ")
                        .Replace("(tm)", " ")
                        .Replace("(R)", " ")
                        .Replace("(r)", " ")
                        .Replace("(C)", " ")
                        .Replace("(c)", " ")
                        .Replace("®", " ")
                        .Replace("©", " ")
                        .Replace("™", " ")
                        .Replace("    ", " ")
                        .Replace("  ", " ");

                    if (Regex.IsMatch(processorName, coreUltraQualifier, RegexOptions.IgnoreCase))
                    {
                        _logger.LogInformation("PlatformEligibilityChecker : Matches names of supported platforms");
                        // Sets the cache here as well; the property getter then assigns the same
                        // returned value.
                        _isPlatformSkuOCEligible = true;
                        return true;
                    }
                    else
                    {
                        _logger.LogInformation("PlatformEligibilityChecker : Platform does not support Overclocking");
                        return false;
                    }
                }
                else
                {
                    _logger.LogInformation("PlatformEligibilityChecker : Processor name not found");
                    return false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception while retrieving processor name: {ExceptionMessage}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the first non-blank Name that WMI reports for Win32_Processor. If the query
        /// throws or yields only blank names, it reads ProcessorNameString from the registry path
        /// below, and returns null when that too is missing, not a string or blank. Errors are
        /// logged, never thrown, and being virtual lets a subclass supply the name another way.
        /// </summary>
        public virtual string? GetProcessorNameFromWmi()
        {
            try
            {
                using var searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_Processor");
                // A blank entry logs a warning and the loop moves on to the next processor object;
                // a loop that ends without returning falls through to the registry.
                foreach (var obj in searcher.Get())
                {
                    var name = obj["Name"]?.ToString();
                    if (!string.IsNullOrWhiteSpace(name))
                        return name;
                    _logger.LogWarning("GetProcessorNameFromWmi : WMI returned a null or whitespace processor name");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,"GetProcessorNameFromWmi : Exception while querying WMI for processor name: {ExceptionMessage}",ex.Message);
            }

            // WMI failed or returned nothing. Fallback to registry
            try
            {
                // The as cast turns a non-string registry value into null, which is then handled
                // like a missing value.
                string? processorName = _regUtil.GetRegistryValue(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString", null) as string;

                if (processorName != null && !string.IsNullOrWhiteSpace(processorName))
                {
                    _logger.LogInformation("GetProcessorNameFromWmi : Processor name retrieved from registry fallback");
                    return processorName;
                }
                else
                {
                    _logger.LogWarning("GetProcessorNameFromWmi : Registry fallback returned a null or invalid processor name value");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "GetProcessorNameFromWmi : Exception while reading processor name from registry fallback: {ExceptionMessage}",ex.Message);
            }
            return null;
        }

        public bool IsPlatformSkuOCEligible
        {
            get
            {
                // Runs the name check once per process; the same call fills ProcessorName through
                // the out argument.
                if (_isPlatformSkuOCEligible == null)
                {
                    _isPlatformSkuOCEligible = VerifyIfPlatformEligible(out _processorName);
                    _logger.LogInformation($"PlatformEligibilityChecker - IsPlatformSkuOCEligible = {_isPlatformSkuOCEligible.Value} ");
                }
                return _isPlatformSkuOCEligible.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the platform supports overclocking.
        /// </summary>
        public bool IsPlatformOCSupported
        {
            get
            {
                // On first read, asks the COM interface and caches the answer; an exception is
                // logged and cached as false, so it is not retried.
                if (_isPlatformOCsupported == null)
                {
                    try
                    {
                        _isPlatformOCsupported = _comInterface.IsOverclockSupported();
                        // Reading NumOfBins here triggers and caches the bin-count query as a side
                        // effect; it is skipped when IsOverclockSupported throws, because control
                        // jumps straight to the catch.
                        _logger.LogInformation($"PlatformEligibilityChecker - Num Of Bins = {NumOfBins}");
                        _logger.LogInformation($"PlatformEligibilityChecker - IsPlatformOCSupported = {_isPlatformOCsupported.Value} ");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "PlatformEligibilityChecker : Exception while checking if overclocking is supported: {ExceptionMessage}", ex.Message);
                        _isPlatformOCsupported = false;
                    }
                }

                return _isPlatformOCsupported.Value;
            }
        }

        public bool IsIsoSupported
        {
            get
            {
                // Same lazy pattern: the first read queries the COM interface, and a failure is
                // cached as false for later reads.
                if (_isISOSupported == null)
                {
                    try
                    {
                        _isISOSupported = _comInterface.IsISOSupported();
                        _logger.LogInformation($"PlatformEligibilityChecker - IsIsoSupported = {_isISOSupported.Value} ");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "PlatformEligibilityChecker : Exception while checking if ISO is supported: {ExceptionMessage}", ex.Message);

                        _isISOSupported = false;
                    }
                }
                return _isISOSupported.Value;
            }
        }

        public bool SystemUnlocked
        {
            get
            {
                // Cached the same way; the setter overwrites the cache, and since it takes a bool
                // the value cannot be reset to unqueried through it.
                if (_systemUnlocked == null)
                {
                    try
                    {
                        _systemUnlocked = _comInterface.IsSystemUnlocked();
                        _logger.LogInformation($"PlatformEligibilityChecker - SystemUnlocked = {_systemUnlocked.Value} ");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "PlatformEligibilityChecker : Exception while checking if system is unlocked: {ExceptionMessage}", ex.Message);

                        _systemUnlocked = false;
                    }
                }
                return _systemUnlocked.Value;
            }
            set => _systemUnlocked = value;
        }

        public bool IsTurboBoostTechnologyEnabled
        {
            get
            {
                // First read queries the COM interface and failures are cached as false; the
                // setter replaces the cached value and stops later queries.
                if (_turboBoostTechnologyEnabled == null)
                {
                    try
                    {
                        _turboBoostTechnologyEnabled = _comInterface.IsTurboBoostTechnologyEnabled();
                        _logger.LogInformation($"PlatformEligibilityChecker - Turbo Boost technology enabled = {_turboBoostTechnologyEnabled.Value} ");

                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "PlatformEligibilityChecker : Exception while checking if turbo boost technology is enabled: {ExceptionMessage}", ex.Message);

                        _turboBoostTechnologyEnabled = false;
                    }
                }
                return _turboBoostTechnologyEnabled.Value;
            }
            set => _turboBoostTechnologyEnabled = value;
        }

        public int? NumOfBins
        {
            get
            {
                // Unlike the boolean properties, a failed query leaves null, so the next read asks
                // the COM interface again. A null return can mean either case, and because the
                // setter takes int?, assigning null forces a fresh query.
                if (_numOfBins is null)
                {
                    try
                    {
                        _numOfBins = _comInterface.NumAllowedOCTurboBins();
                        _logger.LogInformation($"PlatformEligibilityChecker - Num of OC Turbo Bins = {_numOfBins.Value} ");

                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "PlatformEligibilityChecker : Exception while fetching NumAllowedOCTurboBins: {ExceptionMessage}", ex.Message);
                        _numOfBins = null;
                    }
                }
                return _numOfBins;
            }
            set => _numOfBins = value;
        }

        /// <summary>
        /// Empty until IsPlatformSkuOCEligible has been read, and it stays empty if no processor
        /// name was found.
        /// </summary>
        public string ProcessorName
        {
            get
            { return _processorName; }
        }

        /// <summary>
        /// Queries the COM interface on every call, with no caching or exception handling, and
        /// splits the returned flags into a list.
        /// </summary>
        public List<IsoSystemCompatibilityFlags> GetSystemCompatibilityFlags()
        {
            return GetErrorFlagsList(_comInterface.GetSystemCompatibilityFlags());
        }

        /// <summary>
        /// Walks every enum member in Enum.GetValues order, which is ascending by value, and keeps
        /// each member whose bits are all set in sysflag.
        /// </summary>
        private static List<IsoSystemCompatibilityFlags> GetErrorFlagsList(IsoSystemCompatibilityFlags sysflag)
        {
            List<IsoSystemCompatibilityFlags> flags = new();

            foreach (IsoSystemCompatibilityFlags value in
                Enum.GetValues(typeof(IsoSystemCompatibilityFlags)))
                if (sysflag.HasFlag(value))
                {
                    // NONE is kept only when sysflag itself is NONE, so a NONE input gives the
                    // list [NONE] and any other input leaves NONE out.
                    if (sysflag != IsoSystemCompatibilityFlags.NONE && value.Equals(IsoSystemCompatibilityFlags.NONE))
                    {
                        continue;
                    }

                    flags.Add(value);
                }

            return flags;
        }
    }
}
