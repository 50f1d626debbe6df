using System;
using Evtetix.Cvb;

namespace Cvb
{
    /// <summary>
    /// Class representing an IMG
    /// </summary>
    public class SharedImg : SharedObj
    {
        /// <summary>
        /// Ctor from IntPtr
        /// </summary>
        /// <param name="handle">Handle for the SharedImg wrapper</param>
        /// <param name="share">True to add a reference for the wrapper</param>
        public SharedImg(IntPtr handle, bool share) : base(handle, share) { }

        /// <summary>
        /// share defaults to true for handles passed as IntPtr.
        /// </summary>
        /// <param name="handle">Handle for the SharedImg wrapper</param>
        public SharedImg(IntPtr handle) : this(handle, true) { }

        /// <summary>
        /// Function to increase the reference counter of the object
        /// </summary>
        protected override void ShareObject()
        {
            ImageLib.ShareObject(handle_);
        }

        /// <summary>
        /// Protected method to destroy the wrapped object
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.Disposed)
            {
                // free up unmanaged resources
                ImageLib.ReleaseObject(ref handle_);
                handle_ = IntPtr.Zero;
            }
            // call the base classes dispose method
            base.Dispose(disposing);
        }

        /// <summary>
        /// Appropriate conversion from a SharedImg to an IMG
        /// </summary>
        /// <param name="obj">SharedImg instance</param>
        /// <returns>The IMG handle of the object</returns>
        static public implicit operator Image.IMG(SharedImg obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.Handle;
        }

    }//class
}//namespace
