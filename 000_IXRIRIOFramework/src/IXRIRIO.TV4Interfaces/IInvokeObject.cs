using System;

namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Runs delegates on the thread that owns a user interface object.
    /// </summary>
    public interface IInvokeObject
    {
        /// <summary>
        /// True when the caller is on another thread and must use invoke or beginInvoke.
        /// </summary>
        bool isInvokeRequired { get; }

        /// <summary>
        /// Runs the delegate on the owning thread and waits for its result.
        /// </summary>
        object invoke(Delegate a_method, object[] a_args);

        /// <summary>
        /// Queues the delegate on the owning thread and returns at once.
        /// </summary>
        void beginInvoke(Delegate a_method, object[] a_args);
    }
}
