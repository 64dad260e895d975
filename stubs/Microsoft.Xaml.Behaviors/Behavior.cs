// Stand-in for the Microsoft.Xaml.Behaviors.Wpf library, which the package registry does not
// serve: only Behavior<T>, as part 004's TextBoxFilterDataBehavior derives from it. The attached
// Interaction.Behaviors comes with the user database (issue 9).
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A behaviour attached to an object of type T.
    /// </summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        /// <summary>
        /// The object the behaviour is attached to, or null.
        /// </summary>
        protected T AssociatedObject { get; private set; }

        /// <summary>
        /// Attaches the behaviour to an object.
        /// </summary>
        public void Attach(DependencyObject a_object)
        {
            AssociatedObject = (T)a_object;
            OnAttached();
        }

        /// <summary>
        /// Detaches the behaviour from its object.
        /// </summary>
        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        /// <summary>
        /// Called after the behaviour is attached.
        /// </summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>
        /// Called before the behaviour is detached.
        /// </summary>
        protected virtual void OnDetaching()
        {
        }
    }
}
