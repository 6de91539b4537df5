/*
 * Unit-tests SpeedOptimizer against a Moq mock of the service, fixing which code each enable and
 * disable call returns for a given support flag, ISO status and service return code.
 */
using System;
using Microsoft.Extensions.Logging.Abstractions;
using Moq;
using Overclocking.Plugin.Components;
using OverclockingXtuSdkWrapper;
using Xunit;

namespace KAPSApi.Tests
{
    public class SpeedOptimizerTests
    {
        private readonly Mock<IOverclockingComInterface> _service = new();

        private SpeedOptimizer Optimizer() => new(NullLogger<SpeedOptimizer>.Instance, _service.Object);

        /// <summary>
        /// Rows are supported, status, expected: unsupported gives 3; status 5 calls EnableISO and
        /// passes its 7 through; statuses 1, 2 and 4 come back unchanged with no call.
        /// </summary>
        [Theory]
        [InlineData(false, 5, 3)]
        [InlineData(true, 1, 1)]
        [InlineData(true, 2, 2)]
        [InlineData(true, 5, 7)]
        [InlineData(true, 4, 4)]
        public void EnableTurnsOnOnlyFromOff(bool supported, int status, int expected)
        {
            _service.Setup(s => s.IsISOSupported()).Returns(supported);
            _service.Setup(s => s.GetISOStatus()).Returns(status);
            _service.Setup(s => s.EnableISO()).Returns(7);

            Assert.Equal(expected, Optimizer().EnableSpeedOptimizer());
            _service.Verify(s => s.EnableISO(), Times.Exactly(supported && status == 5 ? 1 : 0));
        }

        [Fact]
        public void EnableWrapsAServiceException()
        {
            var failure = new InvalidOperationException("no answer");
            _service.Setup(s => s.IsISOSupported()).Returns(true);
            _service.Setup(s => s.GetISOStatus()).Throws(failure);

            // Assert.Throws matches Exception exactly, not a subtype, and the mock's own failure
            // object must be the inner exception.
            var ex = Assert.Throws<Exception>(() => Optimizer().EnableSpeedOptimizer());
            Assert.Equal("Enabling ISO Failed", ex.Message);
            Assert.Same(failure, ex.InnerException);
        }

        /// <summary>
        /// Unsupported gives 3 with no DisableISO call; codes 0 and 6 pass through; another code,
        /// such as 4, yields the status 2 that GetISOStatus gives.
        /// </summary>
        [Theory]
        [InlineData(false, 0, 3)]
        [InlineData(true, 6, 6)]
        [InlineData(true, 0, 0)]
        [InlineData(true, 4, 2)]
        public void DisableGivesTheCurrentStatusForAnUnknownCode(bool supported, int disableCode, int expected)
        {
            _service.Setup(s => s.IsISOSupported()).Returns(supported);
            _service.Setup(s => s.DisableISO()).Returns(disableCode);
            _service.Setup(s => s.GetISOStatus()).Returns(2);

            Assert.Equal(expected, Optimizer().DisableSpeedOptimizer());
            _service.Verify(s => s.DisableISO(), Times.Exactly(supported ? 1 : 0));
        }
    }
}
