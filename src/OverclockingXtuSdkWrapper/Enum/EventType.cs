/*
 * Declares EventType, an enum with no named members, used as a parameter type.
 */
namespace OverclockingXtuSdkWrapper.Enum
{
    public enum EventType
    {
    }
}
