using System;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Simple asynchronous device access for module actions and windows. A new adapter is handed
    /// out on every request and disposed by its user.
    /// </summary>
    public interface IEasyCommunicationAdapter : IDisposable
    {
        /// <summary>
        /// Raised once per completed readAsync with the value read.
        /// </summary>
        event ReadResultEventHandler readAsyncResultEvent;

        /// <summary>
        /// Raised once per completed writeAsync.
        /// </summary>
        event WriteResultEventHandler writeAsyncResultEvent;

        /// <summary>
        /// Raised instead of a result event when a read or write fails.
        /// </summary>
        event ErrorEventHandler errorResultEvent;

        /// <summary>
        /// When set, the result events are raised through it (for example on a window's thread);
        /// when null, on the adapter's own thread.
        /// </summary>
        IInvokeObject invokeObject { get; set; }

        /// <summary>
        /// Starts reading the device item with the given id.
        /// </summary>
        void readAsync(string a_strId);

        /// <summary>
        /// Starts writing a value to the device item with the given id.
        /// </summary>
        void writeAsync(string a_strId, string a_strValue);
    }
}
