/*
 * Declares a single check for whether any process with the given name is running.
 */
namespace Overclocking.Plugin.Components
{
    public interface IQueryService
    {
        bool IsProcessRunning(string processName);
    }
}
