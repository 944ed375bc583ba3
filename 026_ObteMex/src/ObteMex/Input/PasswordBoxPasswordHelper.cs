namespace ObteMex.Input
{
    using System.Security;
    using System.Windows;
    using System.Windows.Controls;
    using LorbeRel.Shared;

    /// <summary>
    /// Provides a secure way to bind to a PasswordBox password
    /// </summary>
    public static class PasswordBoxPasswordHelper
    {
        /// <summary>
        /// The encrypted password dependency property
        /// </summary>
        public static readonly DependencyProperty EncryptedPasswordProperty = DependencyProperty.RegisterAttached(
            "EncryptedPassword", 
            typeof(SecureString), 
            typeof(PasswordBoxPasswordHelper),
            new FrameworkPropertyMetadata(OnEncryptedPasswordPropertyChanged));

        /// <summary>
        /// The attach bool dependency property
        /// </summary>
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach",
            typeof(bool),
            typeof(PasswordBoxPasswordHelper),
            new PropertyMetadata(false, OnAttachPropertyChanged));

        /// <summary>
        /// The is updating dependency property
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty = 
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordBoxPasswordHelper));

        /// <summary>
        /// The is password empty dependency property
        /// </summary>
        public static readonly DependencyProperty IsPasswordEmptyProperty = DependencyProperty.RegisterAttached(
            "IsPasswordEmpty",
            typeof(bool),
            typeof(PasswordBoxPasswordHelper),
            new PropertyMetadata(true));

        /// <summary>
        /// Sets the attach dependency property
        /// </summary>
        /// <param name="dp">Dependency object to set the value on</param>
        /// <param name="value">Value of the property</param>
        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(AttachProperty, value);
        }

        /// <summary>
        /// Gets the attach dependency property
        /// </summary>
        /// <param name="dp">Dependency object to get the value from</param>
        /// <returns>Value of the property</returns>
        public static bool GetAttach(DependencyObject dp)
        {
            // Defaults to false, so the box is not observed until this is set to true.
            return (bool)dp.GetValue(AttachProperty);
        }

        /// <summary>
        /// Gets the encrypted password dependency property
        /// </summary>
        /// <param name="obj">Dependency object to get the value from</param>
        /// <returns>Value of the property</returns>
        public static SecureString GetEncryptedPassword(DependencyObject obj)
        {
            return (SecureString)obj.GetValue(EncryptedPasswordProperty);
        }

        /// <summary>
        /// Sets the encrypted password dependency property
        /// </summary>
        /// <param name="obj">Dependency object to set the value on</param>
        /// <param name="value">Value of the property</param>
        public static void SetEncryptedPassword(DependencyObject obj, SecureString value)
        {
            obj.SetValue(EncryptedPasswordProperty, value);
        }

        /// <summary>
        /// Sets the value of the <see cref="IsPasswordEmptyProperty"/> dependency property
        /// </summary>
        /// <param name="dp">Dependency object to set the value on</param>
        /// <param name="value">Value of the property</param>
        public static void SetIsPasswordEmpty(DependencyObject dp, bool value)
        {
            dp.SetValue(IsPasswordEmptyProperty, value);
        }

        /// <summary>
        /// Gets the value of the <see cref="IsPasswordEmptyProperty"/> dependency property
        /// </summary>
        /// <param name="dp">Dependency object to get the value from</param>
        /// <returns>Value of the property</returns>
        public static bool GetIsPasswordEmpty(DependencyObject dp)
        {
            // Defaults to true, matching a box that has neither changed nor received a value yet.
            return (bool)dp.GetValue(IsPasswordEmptyProperty);
        }

        /// <summary>
        /// Gets the is updating dependency property
        /// </summary>
        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }

        /// <summary>
        /// Sets the is updating dependency property
        /// </summary>
        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }

        /// <summary>
        /// Property changed callback
        /// </summary>
        /// <param name="sender">Changed object</param>
        /// <param name="e">Event arguments</param>
        private static void OnEncryptedPasswordPropertyChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            // Runs for every EncryptedPassword change, whether it comes from a binding or from
            // PasswordChanged below.
            var newValue = (SecureString)e.NewValue;
            // Only a PasswordBox may carry this property; any other owner makes this cast throw.
            var passwordBox = (PasswordBox)sender;
            
            // Only clearing flows from the source into the box: a non-empty value just updates
            // IsPasswordEmpty and is never written back. The plain-text Password is only ever set
            // to empty here and never read.
            if (newValue.IsNullOrEmpty())
            {
                SetIsPasswordEmpty(passwordBox, true);
                passwordBox.Password = string.Empty;
            }
            else
            {
                SetIsPasswordEmpty(passwordBox, false);
            }
        }

        /// <summary>
        /// Value of the attach changed callback
        /// </summary>
        /// <param name="sender">Object which value was updated</param>
        /// <param name="e">Event arguments</param>
        private static void OnAttachPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = (PasswordBox)sender;

            // The callback runs only when the value really changes, so removing the old handler
            // before adding the new one keeps at most one subscription. Setting Attach to false
            // detaches the box.
            if ((bool)e.OldValue)
            {
                passwordBox.PasswordChanged -= PasswordChanged;
            }

            if ((bool)e.NewValue)
            {
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        /// <summary>
        /// Changed event handler
        /// </summary>
        /// <param name="sender">Object which value was updated</param>
        /// <param name="e">Event arguments</param>
        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Reached only while Attach is true on this box.
            var passwordBox = (PasswordBox)sender;
            // IsUpdating is true only while the box itself writes EncryptedPassword, which marks
            // values coming from the box rather than from a binding.
            SetIsUpdating(passwordBox, true);
            // The metadata does not bind two-way by default, so a binding needs Mode=TwoWay for
            // this value to reach its source. The property callback then refreshes
            // IsPasswordEmpty.
            SetEncryptedPassword(passwordBox, passwordBox.SecurePassword);
            SetIsUpdating(passwordBox, false);
        }
    }
}
