/*
 * Unit-tests PlatformEligibilityChecker against a Moq mock of the service, building a new checker
 * for every read so that the verify counts show what outlives an instance.
 */
using System;
using Microsoft.Extensions.Logging.Abstractions;
using Moq;
using Overclocking.Plugin.Components;
using Overclocking.Plugin.Utilities;
using OverclockingXtuSdkWrapper;
using OverclockingXtuSdkWrapper.Enum;
using Xunit;

namespace KAPSApi.Tests
{
    /// <summary>
    /// The checker caches its answers in static fields, which only the tests in this class touch
    /// inside the test process.
    /// </summary>
    public class PlatformEligibilityCheckerTests
    {
        private readonly Mock<IOverclockingComInterface> _service = new();

        private PlatformEligibilityChecker Checker() =>
            new(new RegistryUtil(), NullLogger<PlatformEligibilityChecker>.Instance, _service.Object);

        [Fact]
        public void FailedAnswersAreCachedAsFalseButMissingBinsAreAskedAgain()
        {
            _service.Setup(s => s.IsOverclockSupported()).Throws(new InvalidOperationException());
            _service.Setup(s => s.NumAllowedOCTurboBins()).Throws(new InvalidOperationException());

            Assert.False(Checker().IsPlatformOCSupported);
            Assert.False(Checker().IsPlatformOCSupported);
            Assert.Null(Checker().NumOfBins);
            Assert.Null(Checker().NumOfBins);

            // Once across two checkers shows the false answer outlives the instance, and it holds
            // only if no earlier test in this process filled that cache; Exactly(2) shows a null
            // count is asked again.
            _service.Verify(s => s.IsOverclockSupported(), Times.Once());
            _service.Verify(s => s.NumAllowedOCTurboBins(), Times.Exactly(2));
        }

        [Fact]
        public void CompatibilityFlagsListSetBitsOrJustNone()
        {
            // The sequence answers the first checker with NONE and the second with two set bits.
            _service.SetupSequence(s => s.GetSystemCompatibilityFlags())
                .Returns(IsoSystemCompatibilityFlags.NONE)
                .Returns(IsoSystemCompatibilityFlags.SYSTEM_LOCKED | IsoSystemCompatibilityFlags.NO_OC_TURBO_BINS);

            // Zero yields the single name NONE rather than an empty list; here SYSTEM_LOCKED (2)
            // comes out before NO_OC_TURBO_BINS (8).
            Assert.Equal("NONE", string.Join(", ", Checker().GetSystemCompatibilityFlags()));
            Assert.Equal("SYSTEM_LOCKED, NO_OC_TURBO_BINS", string.Join(", ", Checker().GetSystemCompatibilityFlags()));
        }
    }
}
