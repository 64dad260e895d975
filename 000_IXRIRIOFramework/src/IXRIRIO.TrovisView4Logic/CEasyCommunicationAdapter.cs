using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.CoreObjects;
using IXRIRIO.SdcBaseGUI;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// Reads and writes single device parameters over the open device connection for module
    /// actions and windows (IApplicationInfo.getAdditionalValue("EasyCommunicationAdapter")).
    /// Each request runs on a worker thread and ends with its result event or the error event,
    /// raised through invokeObject when set, otherwise on that worker thread.
    /// </summary>
    public class CEasyCommunicationAdapter : IEasyCommunicationAdapter
    {
        /// <summary>
        /// the protocol plug-in with the open connection; null without one
        /// </summary>
        private ISdcBaseGUI m_sdcBaseGUI;

        /// <summary>
        /// true after Dispose
        /// </summary>
        private bool m_bDisposed;

        /// <summary>
        /// constructor; a_sdcBaseGUI null: every request fails
        /// </summary>
        public CEasyCommunicationAdapter(ISdcBaseGUI a_sdcBaseGUI)
        {
            m_sdcBaseGUI = a_sdcBaseGUI;
        }

        public event ReadResultEventHandler readAsyncResultEvent;
        public event WriteResultEventHandler writeAsyncResultEvent;
        public event ErrorEventHandler errorResultEvent;

        public IInvokeObject invokeObject { get; set; }

        /// <summary>
        /// Reads one parameter; the read event gets its value as integer.
        /// </summary>
        public void readAsync(string a_strId)
        {
            start(new CReadWriteParameter() { id = a_strId }, false);
        }

        /// <summary>
        /// Writes one parameter.
        /// </summary>
        public void writeAsync(string a_strId, string a_strValue)
        {
            start(new CReadWriteParameter() { id = a_strId, data = a_strValue }, true);
        }

        /// <summary>
        /// Later results raise no events.
        /// </summary>
        public void Dispose()
        {
            m_bDisposed = true;
        }

        /// <summary>
        /// Transfers the parameter on a worker thread and raises its result.
        /// </summary>
        private void start(CReadWriteParameter a_parameter, bool a_bWrite)
        {
            ISdcBaseGUI l_gui = m_sdcBaseGUI;
            Task.Run(() =>
            {
                CCommunicationResultEventArgs l_args = new CCommunicationResultEventArgs();
                double l_dValue = 0;
                if (l_gui == null)
                {
                    l_args.errorText = "No device connection.";
                }
                else
                {
                    try
                    {
                        CApplicationControlManager.transfer(l_gui.remoteClientConnection, new List<CReadWriteParameter>() { a_parameter }, a_bWrite);
                        if (a_parameter.errorEnum != RWParameterErrorEnum.Ok)
                        {
                            l_args.errorText = CApplicationControlManager.errorText(l_gui, a_parameter);
                        }
                        else if (!a_bWrite && !double.TryParse(a_parameter.data, NumberStyles.Float, CultureInfo.InvariantCulture, out l_dValue))
                        {
                            l_args.errorText = a_parameter.id + ": \"" + a_parameter.data + "\" is no number.";
                        }
                    }
                    catch (Exception l_exception)
                    {
                        // A failed transfer is a failed request: the waiting user gets the error event.
                        l_args.errorText = l_exception.Message;
                    }
                }
                l_args.intValue = (int)Math.Round(l_dValue);
                if (l_args.errorText != null)
                {
                    raise(errorResultEvent, l_args);
                }
                else if (a_bWrite)
                {
                    raise(writeAsyncResultEvent, l_args);
                }
                else
                {
                    raise(readAsyncResultEvent, l_args);
                }
            });
        }

        /// <summary>
        /// Raises an event through invokeObject when set; nothing after Dispose.
        /// </summary>
        private void raise(Delegate a_event, CCommunicationResultEventArgs a_args)
        {
            if (a_event == null || m_bDisposed)
            {
                return;
            }
            if (invokeObject != null)
            {
                invokeObject.beginInvoke(a_event, new object[] { this, a_args });
            }
            else
            {
                a_event.DynamicInvoke(this, a_args);
            }
        }
    }
}
