using System;
using System.Collections.Generic;
using Cvb;
using Cvb.Stubs;

namespace MinosTests
{
    /// <summary>
    /// Draws lines of 10 x 14 glyphs (a 5 x 7 font at scale 2, 12 pixels apart) into images.
    /// </summary>
    internal static class Glyphs
    {
        public const int Width = 10, Height = 14, Pitch = 12;

        private static readonly Dictionary<char, string> Font = new Dictionary<char, string>
        {
            ['1'] = "..#.. .##.. ..#.. ..#.. ..#.. ..#.. .###.",
            ['7'] = "##### ....# ...#. ..#.. .#... .#... .#...",
            ['4'] = "...#. ..##. .#.#. #..#. ##### ...#. ...#.",
        };

        /// <summary>The pixels of one line of text at (x, y) in a width x height image.</summary>
        public static byte[] Pixels(int width, int height, int x, int y, string text)
        {
            byte[] pixels = new byte[width * height];
            for (int c = 0; c < text.Length; c++)
            {
                if (text[c] == ' ') continue;
                string[] rows = Font[text[c]].Split(' ');
                for (int j = 0; j < Height; j++)
                    for (int i = 0; i < Width; i++)
                        if (rows[j / 2][i / 2] == '#')
                            pixels[(y + j) * width + x + c * Pitch + i] = 255;
            }
            return pixels;
        }

        public static Image.IMG Draw(int width, int height, int x, int y, string text)
        {
            return StubImage.Create(width, height, Pixels(width, height, x, y, text));
        }

        public static Image.TArea Area(double left, double top, double right, double bottom)
        {
            return new Image.TArea { X0 = left, Y0 = top, X1 = right, Y1 = top, X2 = left, Y2 = bottom };
        }

        public static Image.TArea Window { get { return Area(0, 0, Width, Height); } }

        /// <summary>
        /// An MTS (expRadius 2, corThresh 0.8) taught on the text drawn at (4, 4) of the image:
        /// a model for the first glyph of each name, an instance on every glyph.
        /// </summary>
        public static Minos.MTS Teach(Image.IMG image, string text)
        {
            Minos.MTS mts = Minos.Teach.CreateMTS(2, 0.8);
            Minos.MTSIMAGE mtsImage = Minos.Teach.NewMTSImage(mts, image);
            for (int c = 0; c < text.Length; c++)
            {
                double x = 4 + c * Pitch, y = 4;
                if (text.IndexOf(text[c]) == c)
                    Minos.Teach.NewMTSModel(mtsImage, text.Substring(c, 1), x, y, Window);
                else if (!Minos.Teach.NewMTSInstance(mtsImage, text.Substring(c, 1), false, ref x, ref y, out _))
                    throw new InvalidOperationException("not taught: " + text[c]);
            }
            return mts;
        }
    }//class
}//namespace
