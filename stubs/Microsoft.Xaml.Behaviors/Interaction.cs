// Stand-in for the Microsoft.Xaml.Behaviors.Wpf library (see Behavior.cs): the attached
// Interaction.Behaviors that XAML fills (<i:Interaction.Behaviors><b:X/></i:Interaction.Behaviors>).
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Attached behaviours of elements.
    /// </summary>
    public static class Interaction
    {
        /// <summary>
        /// The behaviour collection of an element. Registered under another name, so that XAML
        /// adds to the collection that GetBehaviors returns instead of setting a new one.
        /// </summary>
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>
        /// The behaviours of an element, created at the first call.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject a_object)
        {
            BehaviorCollection l_behaviors = (BehaviorCollection)a_object.GetValue(BehaviorsProperty);
            if (l_behaviors == null)
            {
                l_behaviors = new BehaviorCollection(a_object);
                a_object.SetValue(BehaviorsProperty, l_behaviors);
            }
            return l_behaviors;
        }
    }
}
