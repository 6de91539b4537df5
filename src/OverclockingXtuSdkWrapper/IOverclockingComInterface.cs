using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using OverclockingXtuSdkWrapper.Enum;

namespace OverclockingXtuSdkWrapper
{
    /// <summary>
    /// Overclocking COM Interface
    /// </summary>
    [ComVisible(true)]
    [Guid("8BBD7E0A-0597-4F46-8B7F-2FDB4AF92610")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOverclockingComInterface
    {
        /// <summary>
        /// Initialize COM SDK
        /// </summary>
        /// <returns>Bool, Status of initializing</returns>
        bool InitializeSDK();

        /// <summary>
        /// InitializeBenchmarkSDK
        /// </summary>
        /// <returns></returns>
        bool InitializeBenchmarkSDK();

        /// <summary>
        /// RegisterToXTUEventBroadcast
        /// </summary>
        /// <returns></returns>
        bool RegisterToXTUEventBroadcast();

        /// <summary>
        /// RegisterToXTUCOMEvents
        /// </summary>
        /// <param name="eventHandler"></param>
        /// <returns></returns>
        bool RegisterToXTUCOMEvents(IOverclockingCOMEventHandler eventHandler);

        /// <summary>
        /// RegisterToXTUBenchmarkEvents
        /// </summary>
        bool RegisterToXTUBenchmarkEvents();

        /// <summary>
        /// Register to XTU Events for com
        /// </summary>
        /// <param name="eventHandler"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        bool RegisterToXTUBenchmarkCOMEvents(IOverclockingCOMEventHandler eventHandler, EventType eventType);

        /// <summary>
        /// UnRegisterFromXTUBenchmarkCOMEvents
        /// </summary>
        /// <returns></returns>
        bool UnRegisterFromXTUBenchmarkCOMEvents();

        /// <summary>
        /// Turn on the automatic overclocking profile
        /// </summary>
        /// <returns></returns>
        int EnableISO();

        /// <summary>
        /// Turn off the automatic overclocking profile
        /// </summary>
        int DisableISO();

        /// <summary>
        /// Get ISO status
        /// </summary>
        /// <returns></returns>
        int GetISOStatus();

        /// <summary>
        // checks if ISO profile is supported on the System
        /// </summary>
        /// <returns></returns>
        bool IsISOSupported();

        /// <summary>
        /// Get Compatibility information
        /// </summary>
        /// <returns></returns>
        IsoSystemCompatibilityFlags GetSystemCompatibilityFlags();

        /// <summary>
        // Start Monitoring
        /// </summary>
        /// <returns></returns>
        bool StartMonitoring();

        /// <summary>
        // Stop Monitoring
        /// </summary>
        /// <returns></returns>
        bool StopMonitoring();

        /// <summary>
        // Monitor is Running
        /// </summary>
        /// <returns></returns>
        bool MonitorIsRunning();

        /// <summary>
        // Gets Max PCore Frequency
        /// </summary>
        /// <returns></returns>
        decimal GetMaxPCoreFreq(out int MonitorUnavailable);

        /// <summary>
        // Gets Max ECore Frequency
        /// </summary>
        /// <returns></returns>
        decimal GetMaxECoreFreq(out int MonitorUnavailable);
        /// <summary>
        /// Gets package temperature
        /// </summary>
        /// <returns></returns>
        decimal GetPackageTemp(out int MonitorUnavailable);

        /// <summary>
        /// Gets package TDP
        /// </summary>
        decimal GetPackageTDP(out int MonitorUnavailable);

        /// <summary>
        /// Gets CPU utilization
        /// </summary>
        /// <returns></returns>
        decimal GetCPUUtilization(out int MonitorUnavailable);

        /// <summary>
        /// Query if ISO status is ON
        /// </summary>
        /// <returns></returns>
        bool IsIsoOn();

        /// <summary>
        /// Query if ISO status is OFF
        /// </summary>
        /// <returns></returns>
        bool IsIsoOff();

        /// <summary>
        /// Each out int reports whether the read succeeded. Check it before using the returned
        /// value.
        /// </summary>
        string GetInstalledIpfVersion(out int IsGetSuccess);

        string GetXTUVersion(out int IsGetSuccess);

        bool GetBiosUPVEnabled(out int IsGetSuccess);

        string GetHWSKU(out int IsGetSuccess);

        /// <summary>
        /// Returns an overall pass or fail result. The list method below gives the individual
        /// issues as text.
        /// </summary>
        bool PlatformCompatibilityCheck();

        string[] GetListPlatformCompatibilityIssues();

        void RunBenchmark();

        void TriggerXTUComEvent(bool isSuspended);

        /// <summary>
        /// Used by PlatformEligibilityChecker. A throw there is treated as unsupported and cached.
        /// </summary>
        bool IsOverclockSupported();

        /// <summary>
        /// A throw here is cached as locked.
        /// </summary>
        bool IsSystemUnlocked();

        bool IsTurboBoostTechnologyEnabled();

        /// <summary>
        /// A throw here leaves the count unknown (null) rather than zero, so callers must handle a
        /// missing value.
        /// </summary>
        int NumAllowedOCTurboBins();
    }
}
