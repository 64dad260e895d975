// Stand-in for the Microsoft.Xaml.Behaviors.Wpf library, which the package registry does not
// serve: the behaviour base that Interaction.Behaviors holds. A Freezable, so that bindings of a
// behaviour take the DataContext of the element it is attached to.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A behaviour that can be attached to an object.
    /// </summary>
    public abstract class Behavior : Freezable
    {
        /// <summary>
        /// The object the behaviour is attached to, or null.
        /// </summary>
        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Attaches the behaviour to an object.
        /// </summary>
        public void Attach(DependencyObject a_object)
        {
            AssociatedObject = a_object;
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

        /// <summary>
        /// Freezable: a new behaviour of the same type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
