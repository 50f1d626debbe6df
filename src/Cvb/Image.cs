using System;
using System.Runtime.InteropServices;

namespace Cvb
{
    /// <summary>
    /// Image handles and the geometry structures that the Minos calls take.
    /// </summary>
    public static class Image
    {
        /// <summary>
        /// This is the base for all image library objects. This class is immutable.
        /// </summary>
        public abstract class OBJ
        {
            internal IntPtr _handle;

            /// <summary>
            /// Ctor from IntPtr
            /// </summary>
            /// <param name="handle">The native handle</param>
            public OBJ(IntPtr handle) { _handle = handle; }

            /// <summary>
            /// Conversion to the native handle; a null object gives zero.
            /// </summary>
            /// <param name="obj">The object</param>
            public static implicit operator IntPtr(OBJ obj)
            {
                return obj != null ? obj._handle : IntPtr.Zero;
            }

            /// <summary>
            /// The native handle
            /// </summary>
            /// <returns>The handle as IntPtr</returns>
            public IntPtr ToIntPtr() { return _handle; }
        }//class OBJ

        /// <summary>
        /// This is the base for all image objects. This class is immutable.
        /// </summary>
        public class IMG : OBJ
        {
            /// <summary>
            /// Ctor from IntPtr
            /// </summary>
            /// <param name="handle">The native image handle</param>
            public IMG(IntPtr handle) : base(handle) { }

            /// <summary>
            /// Conversion from a native image handle
            /// </summary>
            /// <param name="handle">The native image handle</param>
            public static implicit operator IMG(IntPtr handle) { return new IMG(handle); }
        }//class IMG

        /// <summary>
        /// An area given by three corners: P0, P1 (along x) and P2 (along y).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TArea
        {
            /// <summary>X of P0</summary>
            public double X0;
            /// <summary>Y of P0</summary>
            public double Y0;
            /// <summary>X of P1</summary>
            public double X1;
            /// <summary>Y of P1</summary>
            public double Y1;
            /// <summary>X of P2</summary>
            public double X2;
            /// <summary>Y of P2</summary>
            public double Y2;
        }//struct TArea

        /// <summary>
        /// A 2x2 transformation matrix.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TMatrix
        {
            /// <summary>Row 1, column 1</summary>
            public double A11;
            /// <summary>Row 1, column 2</summary>
            public double A12;
            /// <summary>Row 2, column 1</summary>
            public double A21;
            /// <summary>Row 2, column 2</summary>
            public double A22;
        }//struct TMatrix
    }//class
}//namespace
