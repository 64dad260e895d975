/*
 * Connects a search text box to a filter string of the user database service. Every text change
 * copies the box's whole text into the medium filter or the tank filter, chosen by DataMode. The
 * handler is attached in OnAttached and removed in OnDetaching, so a detached behavior keeps no
 * subscription to the box.
 */
namespace IXRIRIO.Trovis5007_TV4.UserDatabase.Views.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Xaml.Behaviors;

    using IXRIRIO.StandardTrovis5007_TV4.UserDatabase;
    using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

    public class TextBoxFilterDataBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty DataModeProperty = DependencyProperty.Register(
            "DataMode",
            typeof(EUserDatabaseDataModes),
            typeof(TextBoxFilterDataBehavior));

        public EUserDatabaseDataModes DataMode
        {
            get => (EUserDatabaseDataModes)this.GetValue(DataModeProperty);

            set => this.SetValue(DataModeProperty, value);
        }

        public static readonly DependencyProperty UserDatabaseServiceProperty = DependencyProperty.Register(
            "UserDatabaseService",
            typeof(IUserDatabaseService),
            typeof(TextBoxFilterDataBehavior));

        public IUserDatabaseService UserDatabaseService
        {
            get => (IUserDatabaseService)this.GetValue(UserDatabaseServiceProperty);

            set => this.SetValue(UserDatabaseServiceProperty, value);
        }

        /// <summary>
        /// Runs on every keystroke. UserDatabaseService must be set before the first change, and a
        /// DataMode other than MediumInfo or TanksInfo throws NotSupportedException.
        /// </summary>
        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchTextBox = (TextBox)sender;

            switch (this.DataMode)
            {
                case EUserDatabaseDataModes.MediumInfo:
                    this.UserDatabaseService.MediumInfoFilter = searchTextBox.Text;
                    break;

                case EUserDatabaseDataModes.TanksInfo:
                    this.UserDatabaseService.TanksInfoFilter = searchTextBox.Text;
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // AssociatedObject is only available from OnAttached on, which is why the subscription
            // is made here.
            this.AssociatedObject.TextChanged += this.SearchTextBox_TextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Removing the handler stops a detached behavior from writing filters for a text box
            // it no longer serves.
            this.AssociatedObject.TextChanged -= this.SearchTextBox_TextChanged;
        }
    }
}
