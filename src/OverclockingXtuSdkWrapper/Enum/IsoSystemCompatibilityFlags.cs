using System;

namespace OverclockingXtuSdkWrapper.Enum
{
    /// <summary>
    /// Platform conditions that the tuning service reports; NONE when no bit is set.
    /// </summary>
    [Flags]
    public enum IsoSystemCompatibilityFlags : ulong
    {
        NONE = 0,
        OVERCLOCKING_NOT_SUPPORTED = 1,
        SYSTEM_LOCKED = 2,
        TURBO_BOOST_DISABLED = 4,
        NO_OC_TURBO_BINS = 8
    }
}
