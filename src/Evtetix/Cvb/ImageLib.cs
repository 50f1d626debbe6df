using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Evtetix.Cvb
{
/// <summary>
/// The reference counting entry points of the image library.
/// </summary>
[SuppressUnmanagedCodeSecurity]
internal static class ImageLib
    {
        /// <summary>
        /// Name of the native library
        /// </summary>
        public const string IMAGELIB = "ImageCVC";

        /// <summary>
        /// Increase the reference counter of an image library object
        /// </summary>
        /// <param name="obj">The handle of the object to share</param>
        /// <returns>True on success and False on failure</returns>
        [DllImport(IMAGELIB, EntryPoint = "ShareObject")]
        public static extern bool ShareObject(IntPtr obj);

        /// <summary>
        /// Decrease the reference counter of an image library object; the handle is zeroed
        /// </summary>
        /// <param name="obj">The object handle</param>
        /// <returns>True on success and False on failure</returns>
        [DllImport(IMAGELIB, EntryPoint = "ReleaseObject")]
        public static extern bool ReleaseObject(ref IntPtr obj);

    }//class ImageLib
}//namespace
