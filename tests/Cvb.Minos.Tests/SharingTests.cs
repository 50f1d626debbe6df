/*
 * Checks the reference counting behind SharedMts and SharedImg: each wrapper holds one reference
 * to a native handle, and the object only dies when no reference is left. The tests count
 * references by hand through ShareMts, ReleaseMts, Dispose and the finalizer. They observe death
 * through IsMTS or an image width of 0.
 */
using System;
using Cvb;
using Cvb.Stubs;
using Xunit;

// The stand-ins keep one registry of live objects; the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MinosTests
{
    public class SharingTests
    {
        [Fact]
        public void SharedMtsKeepsTheMtsAliveUntilTheLastReferenceGoes()
        {
            // The count goes 1 after creation, 2 after ShareMts, 1 after Dispose, and 0 after the
            // ReleaseMts on the copy.
            SharedMts shared = Minos.Teach.CreateSharedMts(2, 0.8);
            Minos.MTS handle = shared;
            Assert.True(Minos.ShareMts(handle));
            shared.Dispose();
            Assert.True(shared.Disposed);
            Assert.Equal(IntPtr.Zero, shared.Handle);
            Assert.True(Minos.IsMTS(handle));
            // A second Dispose gives back nothing more, so the MTS stays live.
            shared.Dispose();
            Assert.True(Minos.IsMTS(handle));
            Minos.MTS other = handle;
            // ReleaseMts zeroes only the variable it was passed. The stale handle then fails to
            // release again.
            Assert.True(Minos.ReleaseMts(ref other));
            Assert.Equal(IntPtr.Zero, other.ToIntPtr());
            Assert.False(Minos.IsMTS(handle));
            Assert.False(Minos.ReleaseMts(ref handle));
        }

        [Fact]
        public void AnUndisposedWrapperGivesItsReferenceBackWhenFinalized()
        {
            Minos.MTS handle = Minos.Teach.CreateMTS(2, 0.8);
            // The wrapper is created in its own method, so no local here keeps it reachable and
            // the collection can finalize it. The finalizer returns the reference the constructor
            // took, which leaves only the creation's reference for the single ReleaseMts to free.
            Wrap(handle);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Minos.MTS other = handle;
            Assert.True(Minos.ReleaseMts(ref other));
            Assert.False(Minos.IsMTS(handle));
        }

        private static void Wrap(Minos.MTS handle)
        {
            new SharedMts(handle);
        }

        [Fact]
        public void SharedImgKeepsAnImageAlivePastItsOwnersRelease()
        {
            Image.IMG image = StubImage.Create(2, 2, new byte[] { 1, 2, 3, 4 });
            // With true the wrapper keeps the image readable past its owner's release. Width 0
            // after Dispose shows the image was then freed.
            SharedImg shared = new SharedImg(image, true);
            StubImage.Release(image);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, StubImage.Pixels(shared));
            shared.Dispose();
            Assert.Equal(0, StubImage.Width(image));
        }

        [Fact]
        public void IsMtsTellsALiveMtsFromOtherHandles()
        {
            Minos.MTS mts = Minos.Teach.CreateMTS(2, 0.8);
            Image.IMG image = StubImage.Create(1, 1, new byte[] { 0 });
            Assert.True(Minos.IsMTS(mts));
            // IsMTS is false for a zero handle, for a live handle of another kind, and for a
            // released MTS.
            Assert.False(Minos.IsMTS(IntPtr.Zero));
            Assert.False(Minos.IsMTS(image.ToIntPtr()));
            Minos.ReleaseMts(ref mts);
            StubImage.Release(image);
            Assert.False(Minos.IsMTS(mts));
        }
    }//class
}//namespace
