/*
 * Cuts a '7' template and correlates it over a line holding two '7's. It checks the single best
 * hit, sub-pixel refinement, and multi-hit search with threshold, distance and count limits. It
 * also checks the rejected density values and how the progress callback counts down or stops the
 * search.
 */
using System;
using System.Collections.Generic;
using Cvb;
using Cvb.Stubs;
using Xunit;

namespace MinosTests
{
    public class CorrelationTests
    {
        [Fact]
        public void ATemplateCutFromAnImageIsFoundAtItsPlaces()
        {
            // Glyphs '1' and '7' sit at x 4 and 16, x 28 stays empty, and '7' and '1' sit at 40
            // and 52.
            Image.IMG image = Glyphs.Draw(64, 22, 4, 4, "17 71");
            // The template has a 2-pixel margin, so a hit is reported 2 left of and 2 above the
            // glyph: the '7' at (16, 4) gives (14, 2).
            Minos.TPL template = Glyphs.Draw(14, 18, 2, 2, "7");
            Image.TArea all = Glyphs.Area(0, 0, 64, 22);
            Assert.True(Minos.Correlation.OptCorrelation(image, template, 0, 0, 1000, all, false, out double c, out double x, out double y));
            Assert.Equal((1.0, 14.0, 2.0), (Math.Round(c, 9), x, y));
            // With the last flag true the position may leave whole pixels, so only a 0.5 tolerance
            // is checked.
            Assert.True(Minos.Correlation.OptCorrelation(image, template, 0, 0, 1000, all, true, out c, out x, out y));
            Assert.Equal(14.0, x, 0.5);
            Assert.Equal(2.0, y, 0.5);

            Assert.True(Minos.Correlation.OptCorrelations(image, template, 0, 0, 1000, all, 0.9, 5, 10, null, IntPtr.Zero, out SharedMinosResults results));
            Assert.Equal(2, Minos.SearchResultsCount(results));
            Assert.True(Minos.SearchResult(results, 1, out double quality, out x, out y, out double dX, out double dY, out string name, out int aid));
            // The second hit is the other '7' at 40 - 2 = 38, with an empty name and index 1.
            Assert.Equal((1.0, 38.0, 2.0, 0.0, 0.0, "", 1), (Math.Round(quality, 9), x, y, dX, dY, name, aid));
            results.Dispose();

            // A count limit of 1 keeps only one hit.
            Assert.True(Minos.Correlation.OptCorrelations(image, template, 0, 0, 500, all, 0.9, 5, 1, null, IntPtr.Zero, out Minos.RESULTS one));
            Assert.Equal(1, Minos.SearchResultsCount(one));
            Minos.ReleaseResults(ref one);

            // Threshold 0.2 and distance 4 yield more hits than the two exact ones. The loop
            // checks that each is above 0.2 and at least 4 pixels from every earlier hit.
            Assert.True(Minos.Correlation.OptCorrelations(image, template, 0, 0, 1000, all, 0.2, 4, 100, null, IntPtr.Zero, out Minos.RESULTS spread));
            int count = Minos.SearchResultsCount(spread);
            List<(double, double)> hits = new List<(double, double)>();
            for (int i = 0; i < count; i++)
            {
                Minos.SearchResult(spread, i, out quality, out x, out y, out dX, out dY, out name, out aid);
                Assert.True(quality > 0.2);
                foreach ((double hx, double hy) in hits)
                    Assert.True(Math.Sqrt((hx - x) * (hx - x) + (hy - y) * (hy - y)) >= 4);
                hits.Add((x, y));
            }
            Assert.True(count > 2);
            Minos.ReleaseResults(ref spread);

            // Density values 0 and 1001 make the call fail.
            Assert.False(Minos.Correlation.OptCorrelation(image, template, 0, 0, 0, all, false, out c, out x, out y));
            Assert.False(Minos.Correlation.OptCorrelation(image, template, 0, 0, 1001, all, false, out c, out x, out y));
            List<int> left = new List<int>();
            Assert.True(Minos.Correlation.OptCorrelations(image, template, 0, 0, 1000, all, 0.9, 5, 10, (data, lines) => { left.Add(lines); return true; }, IntPtr.Zero, out Minos.RESULTS full));
            // Five progress calls, their argument counting down from 4 to 0.
            Assert.Equal(new[] { 4, 3, 2, 1, 0 }, left);
            Minos.ReleaseResults(ref full);
            left.Clear();
            // A false return stops the search after one call, so it fails and leaves the out null.
            Assert.False(Minos.Correlation.OptCorrelations(image, template, 0, 0, 1000, all, 0.9, 5, 10, (data, lines) => { left.Add(lines); return false; }, IntPtr.Zero, out SharedMinosResults stopped));
            Assert.Single(left);
            Assert.Null(stopped);
            StubImage.Release(image);
            StubImage.Release(template);
        }
    }//class
}//namespace
