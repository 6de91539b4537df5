/*
 * Declares the operations used to drive automatic overclocking: turning it on and off with an
 * AutoOverclockingResult, checking platform compatibility, and suspending or resuming. It also
 * covers polling, benchmark and service monitoring that take an event dispatcher, reading and
 * writing integer settings by name, and always-on and shutdown handling.
 */
using Microsoft.Extensions.Logging;
using OverclockingXtuSdkWrapper;
using Overclocking.Plugin.Contract.DataObjects;

namespace Overclocking.Plugin
{
    public interface IOverclockingLifeCycleManager
    {
        AutoOverclockingResult TurnOnAutomaticOverclocking();

        AutoOverclockingResult TurnOffAutomaticOverclocking();

        PlatformCompatibility VerifyPlatformCompatibility();

        bool StopPolling();

        void StartPolling(Intel.IntelConnect.IPC.Events.Service.IEventDispatcher eventDispatcher);

        void GetBenchmarkData(Intel.IntelConnect.IPC.Events.Service.IEventDispatcher eventDispatcher);

        void UnsubscribeFromBenchmarkEvent();

        void StartXtuSvcMonitoring(Intel.IntelConnect.IPC.Events.Service.IEventDispatcher eventDispatcher);

        void StopXtuSvcMonitoring();

        void SuspendResumeXTU(bool isSuspend);

        int GetSettingValue(string settingName, int defaultValue);

        bool AddUpdateSetting(string settingName, int settingValue);

        void ProcessAlwaysOnOverclocking();

        void TurnOffOverclockingOnShutdown();
    }
}
