/*
 * Declares AutoOverclockingResult, a data class with no members.
 */
namespace Overclocking.Plugin.Contract.DataObjects
{
    public class AutoOverclockingResult
    {
    }
}
