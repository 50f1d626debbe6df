using System;
using System.Runtime.InteropServices;

namespace Cvb.Stubs
{
    /// <summary>
    /// Helper of the tests and the example, not part of the library: makes images from pixel values
    /// through the stand-in image library and reads them back.
    /// </summary>
    public static class StubImage
    {
        [DllImport("ImageCVC")]
        private static extern IntPtr CreateImageFromPixels(int width, int height, int planes, byte[] pixels);

        [DllImport("ImageCVC")]
        private static extern int ImageWidth(IntPtr image);

        [DllImport("ImageCVC")]
        private static extern int ImageHeight(IntPtr image);

        [DllImport("ImageCVC")]
        private static extern int ImagePlanes(IntPtr image);

        [DllImport("ImageCVC")]
        private static extern bool CopyImagePixels(IntPtr image, byte[] pixels);

        [DllImport("ImageCVC")]
        private static extern bool ReleaseObject(ref IntPtr image);

        /// <summary>
        /// A new image (reference count 1) from width x height x planes pixel values, plane after plane
        /// </summary>
        public static Image.IMG Create(int width, int height, byte[] pixels, int planes = 1)
        {
            Image.IMG result = CreateImageFromPixels(width, height, planes, pixels);
            return result;
        }

        /// <summary>
        /// The width of a live image, 0 for any other handle
        /// </summary>
        public static int Width(Image.IMG image) { return ImageWidth(image); }

        /// <summary>
        /// The height of a live image, 0 for any other handle
        /// </summary>
        public static int Height(Image.IMG image) { return ImageHeight(image); }

        /// <summary>
        /// The number of planes of a live image, 0 for any other handle
        /// </summary>
        public static int Planes(Image.IMG image) { return ImagePlanes(image); }

        /// <summary>
        /// The pixel values of a live image, plane after plane
        /// </summary>
        public static byte[] Pixels(Image.IMG image)
        {
            byte[] result = new byte[Width(image) * Height(image) * Planes(image)];
            CopyImagePixels(image, result);
            return result;
        }

        /// <summary>
        /// Drops one reference of the image
        /// </summary>
        public static bool Release(Image.IMG image)
        {
            IntPtr handle = image;
            Boolean result = ReleaseObject(ref handle);
            return result;
        }
    }//class
}//namespace
