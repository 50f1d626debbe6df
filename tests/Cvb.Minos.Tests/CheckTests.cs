/*
 * Teaches a glyph line, then adds either an instance labelled "7" on a drawn '1' or an untaught
 * glyph. It runs the consistency, image, model and model-image checks and compares the reported
 * index, name and position with the expected ones. Each result set is freed by Dispose or
 * ReleaseResults, according to the out type chosen.
 */
using System;
using System.Collections.Generic;
using Cvb;
using Cvb.Stubs;
using Xunit;

namespace MinosTests
{
    public class CheckTests
    {
        /// <summary>
        /// Asserts the lookup succeeds and keeps only the instance index, name and position.
        /// </summary>
        private static (int, string, double, double) Read(Minos.RESULTS results, int index)
        {
            Assert.True(Minos.SearchResult(results, index, out double quality, out double x, out double y, out double dX, out double dY, out string name, out int aid));
            return (aid, name, x, y);
        }

        [Fact]
        public void ChecksCatchAnInstanceTaughtOnTheWrongGlyph()
        {
            // "17711" puts glyphs at x 4, 16, 28, 40 and 52, and teaching "1771" leaves the '1' at
            // 52 unused. The second image draws '7' at 4 and '1' at 16.
            Image.IMG first = Glyphs.Draw(68, 22, 4, 4, "17711"), second = Glyphs.Draw(56, 22, 4, 4, "71");
            Minos.MTS mts = Glyphs.Teach(first, "1771");
            Minos.MTSIMAGE wrongImage = Minos.GetMTSImage(mts, 0), rightImage = Minos.Teach.NewMTSImage(mts, second);
            double x = 52, y = 4;
            // Labels the '1' at (52, 4) as "7". The checks are expected to report it under "1",
            // the model it matches.
            Assert.True(Minos.Teach.NewMTSInstance(wrongImage, "7", true, ref x, ref y, out Minos.MTSINSTANCE wrong));
            foreach (double at in new[] { 4.0, 16.0 })
            {
                x = at; y = 4;
                Assert.True(Minos.Teach.NewMTSInstance(rightImage, at == 4 ? "7" : "1", false, ref x, ref y, out _));
            }
            // Models are numbered in teaching order: 0 is "1", 1 is "7".
            Minos.MTSMODEL one = Minos.GetMTSModel(mts, 0), seven = Minos.GetMTSModel(mts, 1);
            (int, string, double, double) expected = (Minos.InstanceIndex(wrong), "1", 52.0, 4.0);

            List<int> left = new List<int>();
            Minos.TFCheckProgress progress = (data, image, model, lines) => { left.Add(lines); return true; };
            Assert.True(Minos.Teach.MTSConsistencyCheck(mts, 0.5, 1000, progress, IntPtr.Zero, out SharedMinosResults all));
            // Seven progress calls whose last argument falls from 7 to 1. The two images hold
            // seven instances: five on the first, two on the second.
            Assert.Equal(new[] { 7, 6, 5, 4, 3, 2, 1 }, left);
            Assert.Equal(1, Minos.SearchResultsCount(all));
            Assert.Equal(expected, Read(all, 0));
            all.Dispose();
            Assert.True(Minos.Teach.MTSImageCheck(wrongImage, 0.5, 1000, null, IntPtr.Zero, out Minos.RESULTS onImage));
            Assert.Equal(expected, Read(onImage, 0));
            // The second image's instances match their labels, so its check reports nothing.
            Assert.True(Minos.Teach.MTSImageCheck(rightImage, 0.5, 1000, null, IntPtr.Zero, out SharedMinosResults onOther));
            Assert.Equal(0, Minos.SearchResultsCount(onOther));
            // The model check finds the mislabelled instance through "7", the model its label
            // names, not through "1".
            Assert.True(Minos.Teach.MTSModelCheck(seven, 0.5, 1000, null, IntPtr.Zero, out SharedMinosResults ofModel));
            Assert.Equal(expected, Read(ofModel, 0));
            Assert.True(Minos.Teach.MTSModelCheck(one, 0.5, 1000, null, IntPtr.Zero, out Minos.RESULTS ofOther));
            Assert.Equal(0, Minos.SearchResultsCount(ofOther));
            // A callback returning false stops the check and makes it return false.
            Assert.False(Minos.Teach.MTSModelCheck(one, 0.5, 1000, (data, image, model, lines) => false, IntPtr.Zero, out Minos.RESULTS stopped));
            // A density of 0 makes the check fail.
            Assert.False(Minos.Teach.MTSConsistencyCheck(mts, 0.5, 0, null, IntPtr.Zero, out Minos.RESULTS badDensity));
            onOther.Dispose();
            ofModel.Dispose();
            Minos.ReleaseResults(ref onImage);
            Minos.ReleaseResults(ref ofOther);
            Minos.ReleaseMts(ref mts);
            StubImage.Release(first);
            StubImage.Release(second);
        }

        [Fact]
        public void ACleanMtsPassesAndTheModelImageCheckFindsWhatIsNotTaught()
        {
            Image.IMG image = Glyphs.Draw(68, 22, 4, 4, "17717");
            Minos.MTS mts = Glyphs.Teach(image, "1771");
            // Every instance matches its own label even at 0.9, so nothing is reported.
            Assert.True(Minos.Teach.MTSConsistencyCheck(mts, 0.9, 1000, null, IntPtr.Zero, out Minos.RESULTS none));
            Assert.Equal(0, Minos.SearchResultsCount(none));
            Minos.ReleaseResults(ref none);

            Minos.MTSMODEL seven = Minos.GetMTSModel(mts, 1);
            Minos.MTSIMAGE mtsImage = Minos.GetMTSImage(mts, 0);
            int lines = 0;
            Assert.True(Minos.Teach.MTSModelImageCheck(seven, mtsImage, 0.8, 1000, (data, img, model, left) => { lines++; return true; }, IntPtr.Zero, out SharedMinosResults untaught));
            // One call per row at which the 14-row model fits into the 22-row image: 22 - 14 + 1 =
            // 9.
            Assert.Equal(22 - Glyphs.Height + 1, lines);
            Assert.Equal(1, Minos.SearchResultsCount(untaught));
            // The '7' at x 52 has no instance, and it is reported with index 0 and name "7".
            Assert.Equal((0, "7", 52.0, 4.0), Read(untaught, 0));
            untaught.Dispose();
            Assert.False(Minos.Teach.MTSModelImageCheck(seven, mtsImage, 0.8, 1000, (data, img, model, left) => false, IntPtr.Zero, out Minos.RESULTS stopped));
            Minos.ReleaseMts(ref mts);
            StubImage.Release(image);
        }
    }//class
}//namespace
