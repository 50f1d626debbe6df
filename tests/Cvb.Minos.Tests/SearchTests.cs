/*
 * Runs the Minos search, reading and result-list calls against one CLF. The CLF is learnt from a
 * clean drawing of "1771" and searched on a copy in which a 2 x 2 pixel block of the second 7 is
 * inverted. The constructor builds both images, teaches the MTS and learns the CLF; Dispose frees
 * all four. xUnit builds and disposes a fresh instance for every test, so threshold and trigger
 * changes stay inside the test that makes them.
 */
using System;
using Cvb;
using Cvb.Stubs;
using Xunit;

namespace MinosTests
{
    /// <summary>
    /// A CLF learnt from "1771", read on a copy whose second 7 has a 2 x 2 block flipped.
    /// </summary>
    public class SearchTests : IDisposable
    {
        /// <summary>
        /// All spans the whole 56 x 22 image. Start covers only the top-left corner, which holds
        /// the first 1 at (4, 4) and no other glyph. Next has negative corners and is only passed
        /// to the reading calls, next to a start area.
        /// </summary>
        private static readonly Image.TArea All = Glyphs.Area(0, 0, 56, 22), Start = Glyphs.Area(0, 0, 8, 8), Next = Glyphs.Area(-2, -2, 3, 3);
        private readonly Image.IMG clean, image;
        private readonly Minos.MTS mts;
        private readonly SharedMinosClf clf;

        public SearchTests()
        {
            clean = Glyphs.Draw(56, 22, 4, 4, "1771");
            mts = Glyphs.Teach(clean, "1771");
            // Asserting the return value here makes every test stop early if learning fails,
            // instead of searching with an unset clf.
            Assert.True(Minos.Teach.LearnCLFFromMTS(mts, "digits", Minos.TLearnControlStructure.GetDefault(), out clf));
            byte[] pixels = Glyphs.Pixels(56, 22, 4, 4, "1771");
            // Pixels are row-major, 56 per row, so 12 * 56 + 30 is row 12, column 30. The four
            // indices cover rows 12-13 and columns 30-31: 2 right of and 8 below the second 7's
            // position (28, 4).
            foreach (int i in new[] { 12 * 56 + 30, 12 * 56 + 31, 13 * 56 + 30, 13 * 56 + 31 })
                pixels[i] = (byte)(255 - pixels[i]);
            image = StubImage.Create(56, 22, pixels);
        }

        public void Dispose()
        {
            // ReleaseMts takes its handle by ref, and a readonly field cannot be passed that way
            // outside the constructor, so the MTS is copied into a local first.
            clf.Dispose();
            Minos.MTS handle = mts;
            Minos.ReleaseMts(ref handle);
            StubImage.Release(image);
            StubImage.Release(clean);
        }

        /// <summary>
        /// Returns the name, x and y plus the int aid widened to double, dropping quality, dX and
        /// dY. It asserts that the index exists, so callers only pass indices below the result
        /// count.
        /// </summary>
        private static (string, double, double, double) Read(Minos.RESULTS results, int index)
        {
            Assert.True(Minos.SearchResult(results, index, out double quality, out double x, out double y, out double dX, out double dY, out string name, out int aid));
            return (name, x, y, aid);
        }

        [Fact]
        public void SearchesFindTheGlyphsAboveTheThreshold()
        {
            // The area 24..32 by 0..8 holds only the second 7's position. Its quality stays below
            // 100 because of the inverted block.
            Assert.True(Minos.Search.SearchOptimum(clf, image, 0, 1000, Glyphs.Area(24, 0, 32, 8), out double quality, out double x, out double y, out double dX, out double dY, out string name));
            Assert.Equal(("7", 28.0, 4.0, 10.0, 0.0), (name, x, y, dX, dY));
            Assert.InRange(quality, 80, 99);
            // On the clean copy the same area scores exactly 100 at six decimals, while the
            // subpixel x and y are only bounded to within one pixel of (28, 4).
            Assert.True(Minos.Search.SubpixelOptimum(clf, clean, 0, 1000, Glyphs.Area(24, 0, 32, 8), out quality, out x, out y, out dX, out dY, out name));
            Assert.Equal(("7", 100.0), (name, Math.Round(quality, 6)));
            Assert.InRange(x, 27, 29);
            Assert.InRange(y, 3, 5);

            Image.IMG lines = StubImage.Create(40, 30, Glyphs.Pixels(40, 30, 26, 2, "7"));
            byte[] both = StubImage.Pixels(lines);
            byte[] one = Glyphs.Pixels(40, 30, 4, 12, "1");
            for (int i = 0; i < both.Length; i++) both[i] |= one[i];
            // This pixel at row 5, column 30 lies 4 right of and 3 below the 7 at (26, 2). It
            // damages the 7 but leaves the 1 at (4, 12) intact.
            both[5 * 40 + 30] = 255;
            Image.IMG twoLines = StubImage.Create(40, 30, both);
            // SearchFirst is expected to stop at the upper, damaged 7, while SearchOptimum passes
            // it over for the undamaged 1.
            Assert.True(Minos.Search.SearchFirst(clf, twoLines, 0, 1000, Glyphs.Area(0, 0, 40, 30), out quality, out x, out y, out dX, out dY, out name));
            Assert.Equal(("7", 26.0, 2.0), (name, x, y));
            Assert.True(Minos.Search.SearchOptimum(clf, twoLines, 0, 1000, Glyphs.Area(0, 0, 40, 30), out quality, out x, out y, out dX, out dY, out name));
            Assert.Equal(("1", 4.0, 12.0), (name, x, y));
            StubImage.Release(twoLines);
            StubImage.Release(lines);

            Assert.True(Minos.Search.SearchAll(clf, image, 0, 1000, All, 5, 10, out SharedMinosResults all));
            Assert.Equal(4, Minos.SearchResultsCount(all));
            Assert.Equal(("7", 28.0, 4.0, 1.0), Read(all, 3));
            // A SharedMinosResults is freed by Dispose; a bare RESULTS handle is freed by
            // ReleaseResults.
            all.Dispose();
            // Only the last argument changes, from 10 to 2, and the count drops from 4 to 2.
            Assert.True(Minos.Search.SearchAll(clf, image, 0, 1000, All, 5, 2, out Minos.RESULTS two));
            Assert.Equal(2, Minos.SearchResultsCount(two));
            Minos.ReleaseResults(ref two);

            // No glyph position lies in 45..56, right of the last 1 at x 40. The call still
            // returns true, with quality 0 and an empty name for no hit.
            Assert.True(Minos.Search.SearchOptimum(clf, image, 0, 1000, Glyphs.Area(45, 0, 56, 22), out quality, out x, out y, out dX, out dY, out name));
            Assert.Equal((0.0, ""), (quality, name));
            // At threshold 99 the damaged 7 drops out, leaving three results.
            Assert.True(Minos.SetCLFThreshold(clf, 99));
            Assert.True(Minos.Search.SearchAll(clf, image, 0, 1000, All, 5, 10, out Minos.RESULTS strict));
            Assert.Equal(3, Minos.SearchResultsCount(strict));
            Minos.ReleaseResults(ref strict);
            // 256 is one above the largest byte value. With it set, even the whole-image search
            // reports no hit.
            Assert.True(Minos.SetCLFThreshold(clf, 80) && Minos.SetCLFTrigger(clf, 256));
            Assert.True(Minos.Search.SearchOptimum(clf, image, 0, 1000, All, out quality, out x, out y, out dX, out dY, out name));
            Assert.Equal((0.0, ""), (quality, name));
            // With 0 in place of 1000 the call fails outright instead of returning an empty hit.
            Assert.False(Minos.Search.SearchOptimum(clf, image, 0, 0, All, out quality, out x, out y, out dX, out dY, out name));
            // An MTS handle passed where a CLF is expected makes SearchAll fail.
            Assert.False(Minos.Search.SearchAll(mts.ToIntPtr(), image, 0, 1000, All, 5, 10, out Minos.RESULTS wrong));
        }

        [Fact]
        public void ReadingFollowsTheAdvanceFromCharacterToCharacter()
        {
            // Start holds only the first 1, yet all four characters are read. The name, position
            // and dX returned belong to that first character.
            Assert.True(Minos.Search.ReadToken(clf, image, 0, 1000, Start, Next, 10, out double quality, out double x, out double y, out double dX, out double dY, out string name, out int count, out string token));
            Assert.Equal(("1771", 4, "1", 4.0, 4.0, 10.0), (token, count, name, x, y, dX));
            Assert.True(Minos.Search.ReadTokenFirst(clf, image, 0, 1000, All, Next, 2, out quality, out x, out y, out dX, out dY, out name, out count, out token));
            Assert.Equal(("17", 2), (token, count));

            // The verified list keeps reading order 1, 7, 7, 1, so the damaged 7 is entry 2 here,
            // not entry 3 as in SearchAll.
            Assert.True(Minos.Search.ReadVerifyToken(clf, image, 0, 1000, Start, Next, 10, out SharedMinosResults verified));
            Assert.Equal(4, Minos.SearchResultsCount(verified));
            Assert.Equal(("7", 28.0, 4.0, 1.0), Read(verified, 2));
            verified.Dispose();

            Minos.SetCLFThreshold(clf, 0);
            Assert.True(Minos.Search.ReadCharacterList(clf, clean, 0, 1000, Start, Next, 2, out Minos.RESULTS candidates));
            Assert.Equal(4, Minos.SearchResultsCount(candidates));
            // Entries 2 and 3 both sit at the second glyph (16, 4), one per class name, because
            // threshold 0 lets the wrong class through as well.
            Assert.Equal(("7", 16.0, 4.0, 1.0), Read(candidates, 2));
            Assert.Equal(("1", 16.0, 4.0, 1.0), Read(candidates, 3));
            Minos.ReleaseResults(ref candidates);
        }

        [Fact]
        public void ResultsAreReadSortedAndCut()
        {
            Assert.True(Minos.Search.SearchAll(clf, image, 0, 1000, All, 5, 10, out Minos.RESULTS results));
            Assert.True(Minos.IsResults(results));
            // The four results have indices 0 to 3, so index 4 returns false.
            Assert.False(Minos.SearchResult(results, 4, out _, out _, out _, out _, out _, out string name, out _));
            // Sorting by distance from (40, 4) puts the 1 that sits exactly there first.
            Assert.True(Minos.SortResultsByPosition(results, 40, 4));
            Assert.Equal(("1", 40.0, 4.0, 0.0), Read(results, 0));
            // The damaged 7 ends up last, so the quality sort runs from best to worst.
            Assert.True(Minos.SortResultsByQuality(results));
            Assert.Equal(("7", 28.0, 4.0, 1.0), Read(results, 3));
            Assert.True(Minos.SortResultsByName(results));
            Assert.Equal(("1", 4.0, 4.0, 0.0), Read(results, 1));
            Assert.Equal(("7", 16.0, 4.0, 1.0), Read(results, 2));
            Assert.True(Minos.TruncateResults(results, 1));
            Assert.Equal(1, Minos.SearchResultsCount(results));
            // ShareResults adds a reference. Releasing the copy other frees nothing, and only the
            // second release ends the list.
            Assert.True(Minos.ShareResults(results));
            Minos.RESULTS other = results;
            Assert.True(Minos.ReleaseResults(ref other));
            Assert.True(Minos.IsResults(results));
            Assert.True(Minos.ReleaseResults(ref results));
            Assert.False(Minos.IsResults(results));
        }

        [Fact]
        public void AnMtsVerifiesALineWithItsOwnTemplates()
        {
            // At 0.8 all four characters pass. minCor, the lowest correlation met, falls below
            // 0.99 because of the damaged 7.
            Assert.True(Minos.Teach.MTSVerifyToken(mts, image, 0, Start, Next, 0.8, out string token, out double minCor, out int count));
            Assert.Equal(("1771", 4), (token, count));
            Assert.InRange(minCor, 0.8, 0.99);
            // At 0.99 reading ends before the damaged 7, leaving "17".
            Assert.True(Minos.Teach.MTSVerifyToken(mts, image, 0, Start, Next, 0.99, out token, out minCor, out count));
            Assert.Equal(("17", 2), (token, count));
        }
    }//class
}//namespace
