using System.Windows;
using IXRIRIO.CoreObjects;
using IXRIRIO.StandardTrovisCommonSIF;

namespace IXRIRIO.TrovisCommonSIF
{
    /// <summary>
    /// Base of the WPF GUI objects of SIF directories. The program creates the class named by a
    /// directory's sif attribute and shows getGuiObject(application info); the data core is
    /// created with the object and initialised on the first call.
    /// </summary>
    public abstract class CBaseSifWPFGui<TDataCore> : ISifWPFGui where TDataCore : CBaseSif, new()
    {
        /// <summary>
        /// the GUI object, created once
        /// </summary>
        private FrameworkElement m_guiObject;

        /// <summary>
        /// constructor
        /// </summary>
        protected CBaseSifWPFGui()
        {
            dataCore = new TDataCore();
        }

        /// <summary>
        /// The data core of the page.
        /// </summary>
        protected TDataCore dataCore { get; private set; }

        /// <summary>
        /// ISifWPFGui: the online state of the data core.
        /// </summary>
        public bool isOnlineModeActive
        {
            get { return dataCore.isOnlineModeActive; }
            set { dataCore.isOnlineModeActive = value; }
        }

        /// <summary>
        /// ISifWPFGui: initialises the data core and creates the GUI object at the first call.
        /// </summary>
        public FrameworkElement getGuiObject(IApplicationInfo a_applicationInfo)
        {
            if (m_guiObject == null)
            {
                dataCore.init(a_applicationInfo);
                m_guiObject = createGuiObject();
            }
            return m_guiObject;
        }

        /// <summary>
        /// ISifWPFGui: smallest size (a Size) the page needs in a printout.
        /// </summary>
        public abstract object getMinPrintSize();

        /// <summary>
        /// ISifWPFGui: draws the page into a_graphics (a DrawingContext) within a_rect (a Rect).
        /// </summary>
        public abstract void print(object a_graphics, object a_rect);

        /// <summary>
        /// Creates the GUI object over the initialised data core.
        /// </summary>
        protected abstract FrameworkElement createGuiObject();
    }
}
