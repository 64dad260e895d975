using System;
using System.Windows.Threading;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// Runs delegates on the thread of a WPF object through its dispatcher; a window converts to
    /// it: (CWPFInvokeWrapper)window.
    /// </summary>
    public class CWPFInvokeWrapper : IInvokeObject
    {
        /// <summary>
        /// the dispatcher of the wrapped object
        /// </summary>
        private readonly Dispatcher m_dispatcher;

        /// <summary>
        /// constructor
        /// </summary>
        public CWPFInvokeWrapper(DispatcherObject a_object)
        {
            m_dispatcher = a_object.Dispatcher;
        }

        /// <summary>
        /// Wraps the dispatcher of a window or other WPF object.
        /// </summary>
        public static explicit operator CWPFInvokeWrapper(DispatcherObject a_object)
        {
            return new CWPFInvokeWrapper(a_object);
        }

        /// <summary>
        /// True when the caller is not on the dispatcher's thread.
        /// </summary>
        public bool isInvokeRequired
        {
            get { return !m_dispatcher.CheckAccess(); }
        }

        /// <summary>
        /// Runs the delegate on the dispatcher's thread and returns its result.
        /// </summary>
        public object invoke(Delegate a_method, object[] a_args)
        {
            return m_dispatcher.Invoke(a_method, a_args);
        }

        /// <summary>
        /// Queues the delegate on the dispatcher's thread.
        /// </summary>
        public void beginInvoke(Delegate a_method, object[] a_args)
        {
            m_dispatcher.BeginInvoke(a_method, a_args);
        }
    }
}
