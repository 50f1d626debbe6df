using System;
using Evtetix.Cvb;

namespace Cvb
{
    /// <summary>
    /// Class representing a MTS
    /// </summary>
    public class SharedMts : SharedObj
    {
        /// <summary>
        /// Ctor from IntPtr
        /// </summary>
        /// <param name="handle">Handle for the SharedMts wrapper</param>
        public SharedMts(IntPtr handle, bool share) : base(handle, share) { }

        /// <summary>
        /// share defaults to true for handles passed as IntPtr or Int64; use the two-argument
        /// constructor to pass false.
        /// </summary>
        public SharedMts(IntPtr handle) : this(handle, true) { }

        /// <summary>
        /// In a 32-bit process new IntPtr throws OverflowException for values outside the Int32
        /// range.
        /// </summary>
        public SharedMts(Int64 handle) : this(new IntPtr(handle)) { }

        /// <summary>
        /// Ctor from MTS
        /// </summary>
        /// <param name="handle">Handle for the SharedMts wrapper</param>
        public SharedMts(Minos.MTS handle, bool share) : this(handle.ToIntPtr(), share) { }

        /// <summary>
        /// Ctor from MTS
        /// </summary>
        /// <param name="handle">Handle for the SharedMts wrapper</param>
        public SharedMts(Minos.MTS handle) : this(handle, true) { }

        /// <summary>
        /// Ctor
        /// </summary>
        public SharedMts() : this(IntPtr.Zero, false) { }

        /// <summary>
        /// Function to increase the reference counter of the object
        /// </summary>
        protected override void ShareObject() 
        {
            // Each reference added here is balanced by one ReleaseMts call in Dispose.
            MinosLib.ShareMts(handle_);
        }

        /// <summary>
        /// Protected method to destroy the wrapped object 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Keeps a repeated Dispose from releasing the native reference a second time.
            if (!this.Disposed) 
            {
                // free up unmanaged resources
                MinosLib.ReleaseMts(ref handle_);
                // Zeroed after the release whatever the native call left in it, so no stale handle
                // survives.
                handle_ = IntPtr.Zero;
            }
            // call the base classes dispose method
            base.Dispose(disposing);
        }

        /// <summary>
        /// Appropriate conversion from a SharedMts to a MTS
        /// </summary>
        /// <param name="obj">SharedMts instance</param>
        /// <returns>The MTS handle of the object</returns>
        static public implicit operator Minos.MTS(SharedMts obj)
        {
            // A null wrapper converts to a zero handle instead of throwing.
            return (obj == null) ? IntPtr.Zero : obj.Handle;
        }

    }//class
}//namespace
