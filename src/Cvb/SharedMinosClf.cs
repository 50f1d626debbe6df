using System;
using Evtetix.Cvb;

namespace Cvb
{
    /// <summary>
    /// Class representing a CLF
    /// </summary>
    public class SharedMinosClf : SharedObj
    {
        /// <summary>
        /// Ctor from IntPtr
        /// </summary>
        /// <param name="handle">Handle for the SharedMinosClf wrapper</param>
        public SharedMinosClf(IntPtr handle, bool share) : base(handle, share) { }

        /// <summary>
        /// share is true by default for handles given as IntPtr or Int64.
        /// </summary>
        public SharedMinosClf(IntPtr handle) : this(handle, true) { }

        /// <summary>
        /// new IntPtr(Int64) throws OverflowException in a 32-bit process when the value does not
        /// fit in Int32.
        /// </summary>
        public SharedMinosClf(Int64 handle) : this(new IntPtr(handle)) { }

        /// <summary>
        /// Ctor from CLF
        /// </summary>
        /// <param name="handle">Handle for the SharedMinosClf wrapper</param>
        public SharedMinosClf(Minos.CLF handle, bool share) : this(handle.ToIntPtr(), share) { }

        /// <summary>
        /// Ctor from CLF
        /// </summary>
        /// <param name="handle">Handle for the SharedMinosClf wrapper</param>
        public SharedMinosClf(Minos.CLF handle) : this(handle, true) { }

        /// <summary>
        /// Ctor
        /// </summary>
        public SharedMinosClf() : this(IntPtr.Zero, false) { }

        /// <summary>
        /// Function to increase the reference counter of the object
        /// </summary>
        protected override void ShareObject() 
        {
            // Balanced by exactly one ReleaseClf in Dispose.
            MinosLib.ShareClf(handle_);
        }

        /// <summary>
        /// Protected method to destroy the wrapped object 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Guard so disposing twice releases the classifier reference only once.
            if (!this.Disposed) 
            {
                // free up unmanaged resources
                MinosLib.ReleaseClf(ref handle_);
                // Ensures handle_ reads zero after the release even if the native side leaves it
                // set.
                handle_ = IntPtr.Zero;
            }
            // call the base classes dispose method
            base.Dispose(disposing);
        }

        /// <summary>
        /// Appropriate conversion from a SharedMinosClf to a CLF
        /// </summary>
        /// <param name="obj">SharedMinosClf instance</param>
        /// <returns>The CLF handle of the object</returns>
        static public implicit operator Minos.CLF(SharedMinosClf obj)
        {
            // Null maps to a zero CLF handle rather than a NullReferenceException.
            return (obj == null) ? IntPtr.Zero : obj.Handle;
        }

    }//class
}//namespace
