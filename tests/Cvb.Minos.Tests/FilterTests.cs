/*
 * Builds small images, runs each built-in or user-defined filter and compares output pixels with
 * hand-computed values. The neighbourhood and pyramid filters run on a single bright pixel, the
 * edge filters on a vertical step, and the Butterworth filter on a bright bar. Every image is
 * released or disposed before a helper returns.
 */
using System;
using Cvb;
using Cvb.Stubs;
using Xunit;

namespace MinosTests
{
    public class FilterTests
    {
        private delegate bool FilterCall(Image.IMG input, out Image.IMG output);

        /// <summary>A 7 x 7 image of 100 with 150 at (3, 3).</summary>
        private static byte[] Dot()
        {
            return Fill(7, 7, (x, y) => x == 3 && y == 3 ? 150 : 100);
        }

        private static byte[] Fill(int width, int height, Func<int, int, int> value)
        {
            byte[] pixels = new byte[width * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (byte)value(i % width, i / width);
            return pixels;
        }

        /// <summary>Values near (3, 3): at it, at a 4-neighbour, at a diagonal one, two away.</summary>
        private static (int, int, int, int) Around(byte[] pixels)
        {
            // Indices are y * 7 + x: (3, 3), (4, 3), (2, 2) and (1, 1).
            return (pixels[3 * 7 + 3], pixels[3 * 7 + 4], pixels[2 * 7 + 2], pixels[1 * 7 + 1]);
        }

        /// <summary>
        /// The output width must equal the input width, or size for pyramid filters that shrink the
        /// image.
        /// </summary>
        private static byte[] Apply(FilterCall filter, byte[] pixels, int width, int height, int size = 0)
        {
            Image.IMG input = StubImage.Create(width, height, pixels);
            Assert.True(filter(input, out Image.IMG output));
            Assert.Equal(size == 0 ? width : size, StubImage.Width(output));
            byte[] result = StubImage.Pixels(output);
            StubImage.Release(output);
            StubImage.Release(input);
            return result;
        }

        /// <summary>
        /// Size 2, 3 or any other value picks the 2x2, 3x3 or 5x5 user filter; the input is always
        /// 7 x 7.
        /// </summary>
        private static byte[] Apply(Minos.TFilterDef filterDef, int size, byte[] pixels)
        {
            Image.IMG input = StubImage.Create(7, 7, pixels);
            bool done = size == 2 ? Minos.Filter.User2x2(input, ref filterDef, out SharedImg output)
                : size == 3 ? Minos.Filter.User3x3(input, ref filterDef, out output) : Minos.Filter.User5x5(input, ref filterDef, out output);
            Assert.True(done);
            byte[] result = StubImage.Pixels(output);
            output.Dispose();
            StubImage.Release(input);
            return result;
        }

        [Fact]
        public void NeighbourhoodFiltersFollowTheirRulesAroundABrightPixel()
        {
            // Dilate takes the 3x3 maximum, so 150 reaches the centre and both near neighbours but
            // not (1, 1).
            Assert.Equal((150, 150, 150, 100), Around(Apply(Minos.Filter.Dilate, Dot(), 7, 7)));
            Assert.Equal((100, 100, 100, 100), Around(Apply(Minos.Filter.Erode, Dot(), 7, 7)));
            // 3x3 mean: (8 * 100 + 150) / 9 = 105.6, rounded to 106. Low5x5 gives 2550 / 25 = 102
            // and also reaches (1, 1).
            Assert.Equal((106, 106, 106, 100), Around(Apply(Minos.Filter.Low3x3, Dot(), 7, 7)));
            Assert.Equal((102, 102, 102, 102), Around(Apply(Minos.Filter.Low5x5, Dot(), 7, 7)));
            // The 2x2 mean covers a pixel and its right, lower and lower-right neighbours. (3 *
            // 100 + 150) / 4 = 112.5 rounds to 113 at (3, 3) and (2, 2), while (4, 3) stays 100.
            Assert.Equal((113, 100, 113, 100), Around(Apply(Minos.Filter.Low2x2, Dot(), 7, 7)));
            // 4-neighbour Laplace: the centre gives 600 - 400 = 200, and the right neighbour's 400
            // - 450 = -50 appears as 50. Sharpen adds the signed value, so 350 clips to 255 and
            // the neighbour drops to 50.
            Assert.Equal((200, 50, 0, 0), Around(Apply(Minos.Filter.Laplace, Dot(), 7, 7)));
            Assert.Equal((255, 50, 100, 100), Around(Apply(Minos.Filter.Sharpen, Dot(), 7, 7)));
            // Output (x, y) is the 3x3 mean around input (2x, 2y). Row 0 and column 0 miss the
            // bright pixel; the other four reach it.
            Assert.Equal(new byte[] { 100, 100, 100, 100, 106, 106, 100, 106, 106 }, Apply(Minos.Filter.Pyramid3x3, Dot(), 7, 7, 3));
            // 4x4 mean: 1650 / 16 = 103.1, giving 103.
            Assert.Equal(103, Apply(Minos.Filter.Pyramid4x4, Dot(), 7, 7, 3)[4]);
            Assert.Equal(102, Apply(Minos.Filter.Pyramid5x5, Dot(), 7, 7, 3)[4]);
            // A zero handle fails and leaves the out null.
            Assert.False(Minos.Filter.Dilate(IntPtr.Zero, out SharedImg none));
            Assert.Null(none);
        }

        [Fact]
        public void UserFiltersWeighAndDivideByTheirCoefficients()
        {
            Minos.TFilterDef weighted = new Minos.TFilterDef { c0000 = 2, c0R00 = 1, offset = 10 };
            // Centre: (2 * 150 + 100) / 3 = 133, plus offset 10 = 143. Neighbours: (200 + 100) / 3
            // + 10 = 110.
            Assert.Equal((143, 110, 110, 110), Around(Apply(weighted, 3, Dot())));
            // Left of the dot: (2 * 100 + 150) / 3 = 116.7 truncates to 116, plus 10 = 126.
            Assert.Equal(126, Apply(weighted, 3, Dot())[3 * 7 + 2]);
            Minos.TFilterDef laplace = new Minos.TFilterDef { c0000 = 4, c000T = -1, c000B = -1, c0L00 = -1, c0R00 = -1 };
            // The coefficients sum to 0, so the weighted sum stays undivided and -50 clamps to 0,
            // where Laplace gave 50.
            Assert.Equal((200, 0, 0, 0), Around(Apply(laplace, 3, Dot())));
            Minos.TFilterDef mean = new Minos.TFilterDef { c0000 = 1, c0R00 = 1, c000B = 1, c0R0B = 1 };
            // 450 / 4 = 112.5 truncates to 112, where Low2x2 rounded to 113.
            Assert.Equal((112, 100, 112, 100), Around(Apply(mean, 2, Dot())));
            Minos.TFilterDef shift = new Minos.TFilterDef { cLLTT = 1 };
            // The only weight lies two left and two up, so output (5, 5) takes input (3, 3).
            Assert.Equal(150, Apply(shift, 5, Dot())[5 * 7 + 5]);
        }

        [Fact]
        public void EdgeFiltersAnswerAtTheEdgeOnly()
        {
            // Columns 0-3 are 0 and columns 4-7 are 50; only row 1 is checked.
            byte[] step = Fill(8, 4, (x, y) => x < 4 ? 0 : 50);
            byte[] edge2 = Apply(Minos.Filter.Edge2x2, step, 8, 4);
            byte[] edge3 = Apply(Minos.Filter.Edge3x3, step, 8, 4);
            for (int x = 0; x < 8; x++)
            {
                // Edge2x2 answers 100 only at column 3, and Edge3x3 answers 200 at columns 3 and
                // 4.
                Assert.Equal(x == 3 ? 100 : 0, edge2[8 + x]);
                Assert.Equal(x == 3 || x == 4 ? 200 : 0, edge3[8 + x]);
            }
        }

        [Fact]
        public void ButterWorthLowPassSmoothsAnEdgeAndHighPassKeepsIt()
        {
            // Value 100 across x 4 to 11 of a 16 x 4 image, 0 elsewhere.
            Image.IMG bar = StubImage.Create(16, 4, Fill(16, 4, (x, y) => x >= 4 && x < 12 ? 100 : 0));
            Assert.True(Minos.Filter.ButterWorth(bar, false, 1, 0, 2, 0.3, out Image.IMG low));
            byte[] smooth = StubImage.Pixels(low);
            // In row 0, dark column 3 gains brightness, edge column 4 loses some and column 7
            // stays near 100.
            Assert.True(smooth[3] > 5 && smooth[4] < 95 && smooth[7] > 80);
            // With 128 in the fourth argument, the edge rises by more than 50 and the bar's middle
            // stays within 28 of 128.
            Assert.True(Minos.Filter.ButterWorth(bar, true, 1, 128, 2, 0.3, out SharedImg high));
            byte[] edges = StubImage.Pixels(high);
            Assert.True(edges[4] - edges[3] > 50);
            Assert.InRange(edges[8], 100, 156);
            // A last argument of 0 makes the filter fail.
            Assert.False(Minos.Filter.ButterWorth(bar, false, 1, 0, 2, 0, out Image.IMG none));
            high.Dispose();
            StubImage.Release(low);
            StubImage.Release(bar);
        }
    }//class
}//namespace
