// Stand-in for the host application's event dispatcher, which this program does not have.
// IOverclockingLifeCycleManager names it only in its signatures, so it is left empty.
namespace Intel.IntelConnect.IPC.Events.Service
{
    public interface IEventDispatcher
    {
    }
}
