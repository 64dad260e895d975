// Stand-in for the Microsoft.Xaml.Behaviors.Wpf library (see Behavior.cs): the collection of
// Interaction.Behaviors, which attaches the behaviours added to it to its element.
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// The behaviours of one element.
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        /// <summary>
        /// the element the behaviours are attached to
        /// </summary>
        private readonly DependencyObject m_owner;

        /// <summary>
        /// constructor
        /// </summary>
        internal BehaviorCollection(DependencyObject a_owner)
        {
            m_owner = a_owner;
            ((INotifyCollectionChanged)this).CollectionChanged += onCollectionChanged;
        }

        /// <summary>
        /// Attaches added behaviours and detaches removed ones.
        /// </summary>
        private void onCollectionChanged(object a_sender, NotifyCollectionChangedEventArgs a_e)
        {
            if (a_e.OldItems != null)
            {
                foreach (Behavior l_behavior in a_e.OldItems)
                {
                    l_behavior.Detach();
                }
            }
            if (a_e.NewItems != null)
            {
                foreach (Behavior l_behavior in a_e.NewItems)
                {
                    l_behavior.Attach(m_owner);
                }
            }
        }

        /// <summary>
        /// Freezable: a new collection of the same element.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(m_owner);
        }
    }
}
