// Stand-in for the Microsoft.Xaml.Behaviors.Wpf library (see Behavior.cs): Behavior<T>, as part
// 004's TextBoxFilterDataBehavior derives from it.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A behaviour attached to an object of type T.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        /// <summary>
        /// The object the behaviour is attached to, or null.
        /// </summary>
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
