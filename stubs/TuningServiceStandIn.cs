// Stand-in for the machine's tuning service, the device service that the real
// IOverclockingComInterface drives and that these machines lack. Its state comes from a
// key=value file: the one that TUNING_SERVICE names, else stubs/tuning-service.ini. A key that
// the file lacks makes its call throw, as a service that cannot answer. ISO status codes: 1 on,
// 2 being optimized, 5 off. Members that nothing in the program calls throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.IO;
using OverclockingXtuSdkWrapper.Enum;

namespace OverclockingXtuSdkWrapper
{
    public class TuningServiceStandIn : IOverclockingComInterface
    {
        private readonly Dictionary<string, string> _state = new();

        public TuningServiceStandIn()
        {
            string path = Environment.GetEnvironmentVariable("TUNING_SERVICE") ?? "stubs/tuning-service.ini";
            foreach (string line in File.ReadAllLines(path))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    _state[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }

        private string Read(string key)
        {
            if (!_state.TryGetValue(key, out string? value))
                throw new InvalidOperationException($"Tuning service cannot answer: no {key} in its state");
            return value;
        }

        public bool IsISOSupported() => bool.Parse(Read("IsoSupported"));

        public bool IsOverclockSupported() => bool.Parse(Read("OverclockSupported"));

        public bool IsSystemUnlocked() => bool.Parse(Read("SystemUnlocked"));

        public bool IsTurboBoostTechnologyEnabled() => bool.Parse(Read("TurboBoostEnabled"));

        public int NumAllowedOCTurboBins() => int.Parse(Read("TurboBins"));

        public IsoSystemCompatibilityFlags GetSystemCompatibilityFlags() =>
            (IsoSystemCompatibilityFlags)System.Enum.Parse(typeof(IsoSystemCompatibilityFlags), Read("CompatibilityFlags"));

        public int GetISOStatus() => int.Parse(Read("IsoStatus"));

        public int EnableISO()
        {
            _state["IsoStatus"] = "1";
            return 0;
        }

        public int DisableISO()
        {
            if (GetISOStatus() == 5)
                return 6;
            _state["IsoStatus"] = "5";
            return 0;
        }

        public bool IsIsoOn() => GetISOStatus() == 1;

        public bool InitializeSDK() => throw new NotSupportedException();
        public bool InitializeBenchmarkSDK() => throw new NotSupportedException();
        public bool RegisterToXTUEventBroadcast() => throw new NotSupportedException();
        public bool RegisterToXTUCOMEvents(IOverclockingCOMEventHandler eventHandler) => throw new NotSupportedException();
        public bool RegisterToXTUBenchmarkEvents() => throw new NotSupportedException();
        public bool RegisterToXTUBenchmarkCOMEvents(IOverclockingCOMEventHandler eventHandler, EventType eventType) => throw new NotSupportedException();
        public bool UnRegisterFromXTUBenchmarkCOMEvents() => throw new NotSupportedException();
        public bool StartMonitoring() => throw new NotSupportedException();
        public bool StopMonitoring() => throw new NotSupportedException();
        public bool MonitorIsRunning() => throw new NotSupportedException();
        public decimal GetMaxPCoreFreq(out int MonitorUnavailable) => throw new NotSupportedException();
        public decimal GetMaxECoreFreq(out int MonitorUnavailable) => throw new NotSupportedException();
        public decimal GetPackageTemp(out int MonitorUnavailable) => throw new NotSupportedException();
        public decimal GetPackageTDP(out int MonitorUnavailable) => throw new NotSupportedException();
        public decimal GetCPUUtilization(out int MonitorUnavailable) => throw new NotSupportedException();
        public bool IsIsoOff() => throw new NotSupportedException();
        public string GetInstalledIpfVersion(out int IsGetSuccess) => throw new NotSupportedException();
        public string GetXTUVersion(out int IsGetSuccess) => throw new NotSupportedException();
        public bool GetBiosUPVEnabled(out int IsGetSuccess) => throw new NotSupportedException();
        public string GetHWSKU(out int IsGetSuccess) => throw new NotSupportedException();
        public bool PlatformCompatibilityCheck() => throw new NotSupportedException();
        public string[] GetListPlatformCompatibilityIssues() => throw new NotSupportedException();
        public void RunBenchmark() => throw new NotSupportedException();
        public void TriggerXTUComEvent(bool isSuspended) => throw new NotSupportedException();
    }
}
