using OverclockingXtuSdkWrapper.Enum;
using System.Runtime.InteropServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Overclocking.Plugin;
using Overclocking.Plugin.Contract.DataObjects;
using Intel.IntelConnect.IPC;
using Intel.IntelConnect.IPC.Events.Service;
using Overclocking.Plugin.Components;

namespace OverclockingXtuSdkWrapper
{
    /// <summary>
    /// COM Event Handler Interface
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOverclockingCOMEventHandler
    {
        /// <summary>
        /// PerfControlCOMEventHandler - OnWantToSleep
        /// </summary>
        void OnComXtuSleep();

        /// <summary>
        /// PerfControlCOMEventHandler - OnAwake
        /// </summary>
        void OnComXtuAwake();

        /// <summary>
        /// Handles the OnBenchmarkRunEvent COM method
        /// provides score and benchmark status
        /// </summary>
        void OnBenchmarkRunEvent(decimal score, int BenchmarkStatus);
    }
}
