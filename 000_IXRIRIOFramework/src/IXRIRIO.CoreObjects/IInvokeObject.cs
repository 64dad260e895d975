using System;

namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// Runs delegates on the thread that owns the user interface.
    /// </summary>
    public interface IInvokeObject
    {
        /// <summary>
        /// True when the calling thread is not the user interface thread.
        /// </summary>
        bool isInvokeRequired { get; }

        /// <summary>
        /// Runs the delegate on the user interface thread and waits for its result.
        /// </summary>
        object invoke(Delegate a_method, object[] a_args);

        /// <summary>
        /// Queues the delegate on the user interface thread without waiting.
        /// </summary>
        void beginInvoke(Delegate a_method, object[] a_args);
    }
}
