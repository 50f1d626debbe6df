/*
 * Draws a line of digits into a byte buffer and wraps it as an image. It then teaches a training
 * set with a model for each digit's first occurrence and an instance on each repeat, learns a
 * classifier and reads the line back. The training set and classifier are disposed by their using
 * blocks before the image reference is dropped.
 */
using System;
using Cvb;
using Cvb.Stubs;

namespace Example
{
    /// <summary>
    /// Draws "1771" into an image, teaches an MTS on it, learns a CLF and reads the line back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Cells 10 wide and 14 high, placed 12 apart, leave a 2-pixel gap between glyphs.
        /// </summary>
        private const int CellWidth = 10, CellHeight = 14, Pitch = 12;

        /// <summary>
        /// A "1" is a vertical bar, a "7" a top bar with a slanted stroke below it.
        /// </summary>
        private static void DrawGlyph(byte[] pixels, int width, char glyph, int left, int top)
        {
            // A '1' sets columns 4 and 5 on every row. Any other glyph gets rows 0-1 plus a
            // two-pixel slant that moves one column left every two rows: row 0 covers columns 8-9,
            // row 13 columns 2-3.
            for (int j = 0; j < CellHeight; j++)
                for (int i = 0; i < CellWidth; i++)
                    if (glyph == '1' ? i >= 4 && i < 6 : j < 2 || (i >= 8 - j / 2 && i < 10 - j / 2))
                        pixels[(top + j) * width + left + i] = 255;
        }

        public static int Main()
        {
            const string text = "1771";
            // For "1771" this gives 56 x 22, with a 4-pixel margin around cells starting at x 4,
            // 16, 28 and 40.
            int width = 8 + text.Length * Pitch, height = CellHeight + 8;
            byte[] pixels = new byte[width * height];
            for (int c = 0; c < text.Length; c++)
                DrawGlyph(pixels, width, text[c], 4 + c * Pitch, 4);
            // The image starts with one reference, dropped at the end of Main.
            Image.IMG image = StubImage.Create(width, height, pixels);

            using (SharedMts mts = Minos.Teach.CreateSharedMts(2, 0.8))
            {
                Minos.MTSIMAGE mtsImage = Minos.Teach.NewMTSImage(mts, image);
                // The window runs from (0, 0) to (10, 0) along x and to (0, 14) along y, one cell.
                Image.TArea window = new Image.TArea { X1 = CellWidth, Y2 = CellHeight };
                for (int c = 0; c < text.Length; c++)
                {
                    double x = 4 + c * Pitch, y = 4;
                    // Only a digit's first occurrence becomes a model, so "1771" gives models "1"
                    // and "7" and instances at x 28 and 40.
                    if (text.IndexOf(text[c]) == c)
                        Minos.Teach.NewMTSModel(mtsImage, text.Substring(c, 1), x, y, window);
                    else
                        Minos.Teach.NewMTSInstance(mtsImage, text.Substring(c, 1), false, ref x, ref y, out _);
                }
                // The tests expect this to set a (12, 0) advance on every learned model, matching
                // the drawing pitch.
                Minos.SetMTSGlobalAdvance(mts, true, Pitch, 0);

                if (!Minos.Teach.LearnCLFFromMTS(mts, "example", Minos.TLearnControlStructure.GetDefault(), out SharedMinosClf clf))
                    return 1;
                using (clf)
                {
                    Image.TArea start = new Image.TArea { X1 = 8, Y2 = 8 };
                    // The corners span -1 to 2 in x and y around the area's origin.
                    Image.TArea next = new Image.TArea { X0 = -1, Y0 = -1, X1 = 2, Y1 = -1, X2 = -1, Y2 = 2 };
                    Minos.Search.ReadToken(clf, image, 0, 1000, start, next, 16, out double quality, out double firstX, out double firstY,
                        out _, out _, out _, out int count, out string token);
                    Console.WriteLine("Taught {0} models from {1} instances; read \"{2}\" ({3} characters, the first at {4},{5}).",
                        Minos.NumMTSModels(mts), Minos.NumMTSInstances(mts), token, count, firstX, firstY);
                }
            }
            StubImage.Release(image);
            return 0;
        }
    }//class
}//namespace
