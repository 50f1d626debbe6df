using System;

namespace Cvb
{
    /// <summary>
    /// Base of the wrappers that hold one reference of a reference counted native object
    /// </summary>
    public abstract class SharedObj : IDisposable
    {
        /// <summary>
        /// The wrapped native handle
        /// </summary>
        protected IntPtr handle_;

        private bool disposed_;

        /// <summary>
        /// Ctor from IntPtr
        /// </summary>
        /// <param name="handle">The native handle</param>
        /// <param name="share">True to add a reference for this wrapper, false to take over the caller's</param>
        protected SharedObj(IntPtr handle, bool share)
        {
            handle_ = handle;
            if (share)
                ShareObject();
        }

        /// <summary>
        /// Finalizer: gives the reference back when the wrapper was not disposed
        /// </summary>
        ~SharedObj()
        {
            Dispose(false);
        }

        /// <summary>
        /// The wrapped native handle
        /// </summary>
        public IntPtr Handle
        {
            get { return handle_; }
        }

        /// <summary>
        /// True once the wrapper has given its reference back
        /// </summary>
        public bool Disposed
        {
            get { return disposed_; }
        }

        /// <summary>
        /// Function to increase the reference counter of the object
        /// </summary>
        protected abstract void ShareObject();

        /// <summary>
        /// Marks the wrapper as disposed; derived classes release their reference first
        /// </summary>
        /// <param name="disposing">True when called from Dispose, false from the finalizer</param>
        protected virtual void Dispose(bool disposing)
        {
            disposed_ = true;
        }

        /// <summary>
        /// Gives the reference back
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Appropriate conversion from a SharedObj to its native handle
        /// </summary>
        /// <param name="obj">SharedObj instance</param>
        /// <returns>The handle of the object</returns>
        static public implicit operator IntPtr(SharedObj obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.Handle;
        }
    }//class
}//namespace
