/*
 * Teaches MTS objects by hand and checks how images, models and instances relate. It covers where
 * instances land, how they are counted and removed, which handle leads to which, and what the
 * property setters read back. In "1771" drawn at (4, 4) the glyphs sit at x 4, 16, 28 and 40. Each
 * test releases its own MTS and images. Removing or releasing a parent also invalidates the
 * handles below it, as the Is* checks confirm.
 */
using System;
using Cvb;
using Cvb.Stubs;
using Xunit;

namespace MinosTests
{
    public class TeachTests
    {
        /// <summary>
        /// Only A11 and A22 are set, both to -1. The test expects the turn to map (x, y) to (55 -
        /// x, 21 - y) in a 56 x 22 image, so (28, 4) becomes (27, 17).
        /// </summary>
        private static readonly Image.TMatrix Turn180 = new Image.TMatrix { A11 = -1, A22 = -1 };

        [Fact]
        public void TeachingPlacesInstancesOnTheGlyphs()
        {
            Image.IMG first = Glyphs.Draw(56, 22, 4, 4, "1771");
            Image.IMG second = Glyphs.Draw(56, 22, 4, 4, "71");
            Minos.MTS mts = Minos.Teach.CreateMTS(2, 0.8);
            Minos.MTSIMAGE a = Minos.Teach.NewMTSImage(mts, first);
            Minos.MTSIMAGE b = Minos.Teach.NewMTSImage(mts, second);
            // Each NewMTSModel call also places that model's first instance, at (4, 4) for the 1
            // and (16, 4) for the 7. Both count toward the total checked below.
            Minos.MTSMODEL one = Minos.Teach.NewMTSModel(a, "1", 4, 4, Glyphs.Window);
            Minos.Teach.NewMTSModel(a, "7", 16, 4, Glyphs.Window);

            double x = 29, y = 5;
            // Without forcing, the point is moved onto the glyph and written back through the ref
            // arguments: (29, 5) becomes (28, 4), and (41, 3) becomes (40, 4).
            Assert.True(Minos.Teach.NewMTSInstance(a, "7", false, ref x, ref y, out Minos.MTSINSTANCE seven));
            Assert.Equal((28.0, 4.0), (x, y));
            x = 41; y = 3;
            Assert.True(Minos.Teach.NewMTSInstance(a, "1", false, ref x, ref y, out _));
            Assert.Equal((40.0, 4.0), (x, y));
            x = 5; y = 4;
            Assert.True(Minos.Teach.NewMTSInstance(b, "7", false, ref x, ref y, out _));
            x = 40; y = 4;
            // The second image has no 1 near (40, 4), so placement fails and returns a handle that
            // is not an instance. Passing true places it anyway at exactly that point.
            Assert.False(Minos.Teach.NewMTSInstance(b, "1", false, ref x, ref y, out Minos.MTSINSTANCE none));
            Assert.False(Minos.IsMTSInstance(none));
            Assert.True(Minos.Teach.NewMTSInstance(b, "1", true, ref x, ref y, out Minos.MTSINSTANCE forced));
            Assert.Equal((40.0, 4.0), (Minos.InstanceX(forced), Minos.InstanceY(forced)));
            // 6 is the two model instances, plus the 7 and 1 added on the first image, plus the 7
            // and the forced 1 on the second.
            Assert.Equal(6, Minos.NumMTSInstances(mts));

            Image.IMG cut = Minos.Teach.CreateImageFromInstance(seven);
            Assert.Equal(Glyphs.Pixels(Glyphs.Width, Glyphs.Height, 0, 0, "7"), StubImage.Pixels(cut));
            StubImage.Release(cut);

            // Removing an MTS image takes its instances with it: 6 - 2 leaves 4.
            Assert.True(Minos.Teach.RemoveMTSImage(b));
            Assert.Equal(1, Minos.NumMTSImages(mts));
            Assert.Equal(4, Minos.NumMTSInstances(mts));

            // Plane 0 stays zero, and plane 1, starting 56 * 22 bytes in, holds "71". The instance
            // snapping from (5, 5) to (4, 4) shows that plane 1 was searched. Plane index 2 does
            // not exist, so no MTS image results.
            byte[] planes = new byte[56 * 22 * 2];
            Glyphs.Pixels(56, 22, 4, 4, "71").CopyTo(planes, 56 * 22);
            Image.IMG twoPlanes = StubImage.Create(56, 22, planes, 2);
            Minos.MTSIMAGE secondPlane = Minos.Teach.NewMTSImageIndex(mts, twoPlanes, 1);
            x = 5; y = 5;
            Assert.True(Minos.Teach.NewMTSInstance(secondPlane, "7", false, ref x, ref y, out _));
            Assert.Equal((4.0, 4.0), (x, y));
            Assert.False(Minos.IsMTSImage(Minos.Teach.NewMTSImageIndex(mts, twoPlanes, 2)));
            StubImage.Release(twoPlanes);

            // After the origin moves, every instance of the 1 reports y = 4 + Glyphs.Height / 2,
            // using integer division. Its cut-out still shows the whole 1.
            Assert.True(Minos.Teach.TranslateModelOrigin(one));
            for (int i = 0; i < Minos.NumMTSModelInstances(one); i++)
            {
                Minos.MTSINSTANCE instance = Minos.MTSModelInstance(one, i);
                Assert.Equal(4 + Glyphs.Height / 2, Minos.InstanceY(instance));
                SharedImg glyph = Minos.Teach.CreateSharedImageFromInstance(instance);
                Image.IMG handle = glyph;
                Assert.Equal(Glyphs.Pixels(Glyphs.Width, Glyphs.Height, 0, 0, "1"), StubImage.Pixels(glyph));
                // Width 0 after Dispose shows the shared cut-out held the only reference.
                glyph.Dispose();
                Assert.Equal(0, StubImage.Width(handle));
            }

            // The instances turn with the image: the 7 moves from (28, 4) to (27, 17), and the
            // turned pixels hold 255 at row 17, column 27.
            Assert.True(Minos.Teach.TransformMTSImage(a, Turn180));
            Assert.Equal((55.0 - 28, 21.0 - 4), (Minos.InstanceX(seven), Minos.InstanceY(seven)));
            Assert.Equal(255, StubImage.Pixels(Minos.GetImageFromImage(a))[(21 - 4) * 56 + 55 - 28]);
            Minos.ReleaseMts(ref mts);
            StubImage.Release(first);
            StubImage.Release(second);
        }

        [Fact]
        public void MtsPropertiesReadBackWhatTeachingAndTheSettersMade()
        {
            Image.IMG image = Glyphs.Draw(56, 22, 4, 4, "1771");
            Minos.MTS mts = Glyphs.Teach(image, "1771");
            Image.TArea wide = Glyphs.Area(-1, -2, 11, 15);
            Minos.Teach.NewMTSModel(Minos.GetMTSImage(mts, 0), "1", 40, 4, wide);
            // The extra model named 1 adds a model and an instance but no class, since a 1 already
            // exists, giving (1, 3, 5, 2).
            Assert.Equal((1, 3, 5, 2), (Minos.NumMTSImages(mts), Minos.NumMTSModels(mts), Minos.NumMTSInstances(mts), Minos.NumMTSClasses(mts)));
            Assert.True(Minos.GetMTSLastFeatureWnd(mts, out Image.TArea last));
            // The last feature window is the one just given to the new model, and the extent
            // equals it here.
            Assert.Equal(wide, last);
            Assert.True(Minos.GetMTSExtent(mts, out int left, out int top, out int right, out int bottom));
            Assert.Equal((-1, -2, 11, 15), (left, top, right, bottom));

            // Teaching leaves the flag set. After it is cleared, changing the comment sets it
            // again.
            Assert.True(Minos.GetMTSModified(mts, out bool modified) && modified);
            Assert.True(Minos.SetMTSModified(mts, false));
            Assert.True(Minos.GetMTSModified(mts, out modified) && !modified);
            Assert.True(Minos.SetMTSComment(mts, "digits"));
            Assert.Equal("digits", Minos.MTSComment(mts));
            Assert.True(Minos.GetMTSModified(mts, out modified) && modified);
            Assert.True(Minos.SetMTSCorelParams(mts, 3, 0.9));
            Assert.True(Minos.GetMTSCorelParams(mts, out double radius, out double threshold));
            Assert.Equal((3.0, 0.9), (radius, threshold));
            Assert.True(Minos.SetMTSGlobalAdvance(mts, true, 12, 1));
            Assert.True(Minos.GetMTSGlobalAdvance(mts, out bool global, out double advanceX, out double advanceY));
            Assert.Equal((true, 12.0, 1.0), (global, advanceX, advanceY));
            Minos.ReleaseMts(ref mts);
            // The stale handle left by ReleaseMts makes the getter fail.
            Assert.False(Minos.GetMTSCorelParams(mts, out radius, out threshold));
            StubImage.Release(image);
        }

        [Fact]
        public void NavigationLeadsFromAnInstanceToItsModelImageAndMtsAndBack()
        {
            Image.IMG image = Glyphs.Draw(56, 22, 4, 4, "1771");
            Minos.MTS mts = Glyphs.Teach(image, "1771");
            // MTS instance 2 is the second 7 at (28, 4). It is also instance 1 of model 7, which
            // is model index 1, and instance 2 of MTS image 0.
            Minos.MTSINSTANCE instance = Minos.GetMTSInstance(mts, 2);
            Minos.MTSMODEL model = Minos.GetModelFromInstance(instance);
            Minos.MTSIMAGE mtsImage = Minos.GetImageFromInstance(instance);
            Assert.Equal(2, Minos.InstanceIndex(instance));
            Assert.Equal((28.0, 4.0), (Minos.InstanceX(instance), Minos.InstanceY(instance)));
            Assert.Equal("7", Minos.GetModelName(model));
            Assert.Equal(1, Minos.MTSModelIndex(model));
            Assert.Equal(model.ToIntPtr(), Minos.GetMTSModel(mts, 1).ToIntPtr());
            Assert.Equal(2, Minos.NumMTSModelInstances(model));
            Assert.Equal(instance.ToIntPtr(), Minos.MTSModelInstance(model, 1).ToIntPtr());
            Assert.Equal(0, Minos.MTSImageIndex(mtsImage));
            Assert.Equal(4, Minos.NumMTSImageInstances(mtsImage));
            Assert.Equal(instance.ToIntPtr(), Minos.MTSImageInstance(mtsImage, 2).ToIntPtr());
            // Index 4 is past the four instances and yields a zero handle instead of failing.
            Assert.Equal(IntPtr.Zero, Minos.MTSImageInstance(mtsImage, 4).ToIntPtr());
            Assert.Equal(mts.ToIntPtr(), Minos.GetMTSFromInstance(instance).ToIntPtr());
            Assert.Equal(mts.ToIntPtr(), Minos.GetMTSFromModel(model).ToIntPtr());
            Assert.Equal(mts.ToIntPtr(), Minos.GetMTSFromImage(mtsImage).ToIntPtr());
            Assert.Equal(image.ToIntPtr(), Minos.GetImageFromImage(mtsImage).ToIntPtr());
            Assert.Equal(image.ToIntPtr(), Minos.GetImageFromModel(model).ToIntPtr());
            // Each shared getter takes its own reference, so the MTS is still live after all five
            // wrappers are disposed.
            using (SharedMts fromInstance = Minos.GetSharedMtsFromInstance(instance))
            using (SharedMts fromModel = Minos.GetSharedMtsFromModel(model))
            using (SharedMts fromImage = Minos.GetSharedMtsFromImage(mtsImage))
            using (SharedImg imageFromImage = Minos.GetSharedImageFromImage(mtsImage))
            using (SharedImg imageFromModel = Minos.GetSharedImageFromModel(model))
            {
                Assert.Equal(mts.ToIntPtr(), fromInstance.Handle);
                Assert.Equal(mts.ToIntPtr(), fromModel.Handle);
                Assert.Equal(mts.ToIntPtr(), fromImage.Handle);
                Assert.Equal(image.ToIntPtr(), imageFromImage.Handle);
                Assert.Equal(image.ToIntPtr(), imageFromModel.Handle);
            }
            Assert.True(Minos.IsMTS(mts));

            Image.TArea window = Glyphs.Area(0, 0, 9, 13);
            Assert.True(Minos.SetFeatureWindow(model, window));
            Assert.True(Minos.GetFeatureWindow(model, out Image.TArea read));
            Assert.Equal(window, read);
            Assert.True(Minos.GetModelAdvance(model, out double advanceX, out double advanceY));
            Assert.Equal((10.0, 0.0), (advanceX, advanceY));
            Assert.True(Minos.SetModelAdvance(model, 12, 0));
            Assert.True(Minos.GetModelAdvance(model, out advanceX, out advanceY));
            Assert.Equal((12.0, 0.0), (advanceX, advanceY));
            Assert.True(Minos.SetModelName(model, "seven"));
            Assert.Equal("seven", Minos.GetModelName(model));

            Assert.True(Minos.IsMTSImage(mtsImage) && Minos.IsMTSModel(model) && Minos.IsMTSInstance(instance));
            // Each Is* check rejects handles of the other kinds, including the MTS handle tested
            // as a model.
            Assert.False(Minos.IsMTSImage(model.ToIntPtr()) || Minos.IsMTSModel(instance.ToIntPtr()) || Minos.IsMTSInstance(mtsImage.ToIntPtr()));
            Assert.False(Minos.IsMTSModel(mts.ToIntPtr()));
            Assert.True(Minos.Teach.RemoveMTSInstance(instance));
            Assert.False(Minos.IsMTSInstance(instance));
            // A removed instance is no longer valid, so removing it again fails.
            Assert.False(Minos.Teach.RemoveMTSInstance(instance));
            // Removing model 7 also drops its remaining instance: 4 instances less the two 7s
            // leaves 2, and 2 models less one leaves 1.
            Assert.True(Minos.Teach.RemoveMTSModel(model));
            Assert.False(Minos.IsMTSModel(model));
            Assert.Equal((1, 2), (Minos.NumMTSModels(mts), Minos.NumMTSInstances(mts)));
            Minos.ReleaseMts(ref mts);
            // Releasing the MTS also invalidates the MTS image taken from it.
            Assert.False(Minos.IsMTSImage(mtsImage));
            StubImage.Release(image);
        }
    }//class
}//namespace
