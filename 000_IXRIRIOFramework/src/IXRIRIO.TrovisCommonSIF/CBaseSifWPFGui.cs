using System.Windows;

namespace IXRIRIO.TrovisCommonSIF
{
    /// <summary>
    /// Base of the WPF GUI objects of SIF directories. (Declaration only; issue 9 fills it.)
    /// </summary>
    public abstract class CBaseSifWPFGui<TDataCore>
    {
        protected TDataCore dataCore { get; set; }

        public abstract object getMinPrintSize();

        public abstract void print(object a_graphics, object a_rect);

        protected abstract FrameworkElement createGuiObject();
    }
}
