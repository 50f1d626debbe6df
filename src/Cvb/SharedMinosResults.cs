using System;
using Evtetix.Cvb;

namespace Cvb
{
    /// <summary>
    /// Class representing a RESULTS
    /// </summary>
    public class SharedMinosResults : SharedObj
    {
        /// <summary>
        /// Ctor from IntPtr
        /// </summary>
        /// <param name="handle">Handle for the SharedMinosResults wrapper</param>
        public SharedMinosResults(IntPtr handle, bool share) : base(handle, share) { }

        /// <summary>
        /// Defaults share to true, the same as the other wrappers.
        /// </summary>
        public SharedMinosResults(IntPtr handle) : this(handle, true) { }

        /// <summary>
        /// Values outside Int32 raise OverflowException when the process is 32-bit.
        /// </summary>
        public SharedMinosResults(Int64 handle) : this(new IntPtr(handle)) { }

        /// <summary>
        /// Ctor from RESULTS
        /// </summary>
        /// <param name="handle">Handle for the SharedMinosResults wrapper</param>
        public SharedMinosResults(Minos.RESULTS handle, bool share) : this(handle.ToIntPtr(), share) { }

        /// <summary>
        /// Ctor from RESULTS
        /// </summary>
        /// <param name="handle">Handle for the SharedMinosResults wrapper</param>
        public SharedMinosResults(Minos.RESULTS handle) : this(handle, true) { }

        /// <summary>
        /// Ctor
        /// </summary>
        public SharedMinosResults() : this(IntPtr.Zero, false) { }

        /// <summary>
        /// Function to increase the reference counter of the object
        /// </summary>
        protected override void ShareObject() 
        {
            // Adds the reference that ReleaseResults in Dispose later gives back.
            MinosLib.ShareResults(handle_);
        }

        /// <summary>
        /// Protected method to destroy the wrapped object 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the first Dispose releases; later calls go straight to the base.
            if (!this.Disposed) 
            {
                // free up unmanaged resources
                MinosLib.ReleaseResults(ref handle_);
                // Cleared regardless of what ReleaseResults wrote back through the ref.
                handle_ = IntPtr.Zero;
            }
            // call the base classes dispose method
            base.Dispose(disposing);
        }

        /// <summary>
        /// Appropriate conversion from a SharedMinosResults to a RESULTS
        /// </summary>
        /// <param name="obj">SharedMinosResults instance</param>
        /// <returns>The RESULTS handle of the object</returns>
        static public implicit operator Minos.RESULTS(SharedMinosResults obj)
        {
            // Passing a null wrapper yields a zero RESULTS handle, not an exception.
            return (obj == null) ? IntPtr.Zero : obj.Handle;
        }

    }//class
}//namespace
