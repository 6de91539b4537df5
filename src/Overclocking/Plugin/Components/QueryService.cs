/*
 * Reports whether a process with the given name is running.
 */
using System.Diagnostics;
using System.Management;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using OverclockingXtuSdkWrapper;
using Overclocking.Plugin.Components;

namespace Overclocking.Plugin.Components
{
    public class QueryService : IQueryService
    {
        public bool IsProcessRunning(string processName)
        {
            // True when at least one process has this name; the name is given without the .exe
            // extension.
            return Process.GetProcessesByName(processName).Length > 0;
        }
    }
}
