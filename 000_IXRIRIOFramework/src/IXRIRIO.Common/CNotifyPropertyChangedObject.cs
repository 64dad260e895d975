using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IXRIRIO.Common
{
    /// <summary>
    /// Base of view models: raises PropertyChanged for its properties.
    /// </summary>
    public abstract class CNotifyPropertyChangedObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged when it differs; returns whether it changed.
        /// </summary>
        protected bool setProperty<T>(ref T a_field, T a_value, [CallerMemberName] string a_strPropertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(a_field, a_value))
            {
                return false;
            }
            a_field = a_value;
            raisePropertyChangedEvent(a_strPropertyName);
            return true;
        }

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        protected void raisePropertyChangedEvent(string a_strPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(a_strPropertyName));
        }
    }
}
