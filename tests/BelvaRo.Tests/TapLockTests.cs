/*
 * Checks that ITapLockMixin, given only a TapLockMixinVars property to keep its state in, grants
 * the tap lock once and grants it again only after release.
 */
using BelvaRo.Extensions;
using Xunit;

namespace BelvaRo.Tests
{
    public class TapLockTests
    {
        class Tappable : ITapLockMixin
        {
            public TapLockMixinVars TapLockMixinVars { get; set; }
        }

        [Fact]
        public void SecondTapIsRefusedUntilTheLockIsReleased()
        {
            var screen = new Tappable();

            Assert.True(screen.AcquireTapLock());
            Assert.False(screen.AcquireTapLock());

            screen.ReleaseTapLock();
            Assert.True(screen.AcquireTapLock());
        }
    }
}
