/*
 * Dialog for editing a Credentials object used to connect to a report server. One constructor
 * starts from blank credentials with both check boxes cleared. The other fills the fields from
 * existing credentials, ticks the save box, and greys out the text fields when Windows credentials
 * are in use. On OK the entered values are written into the held Credentials, which the caller
 * reads with getCredentials, and isNeedSaveCredentials reports the save box.
 */
using DevExpress.Xpf.Core;
using ReportDeployer.Entities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ReportDeployer.GUI
{
    /// <summary>
    /// Interaction logic for RSCredentialsDialog.xaml
    /// </summary>
    public partial class RSCredentialsDialog : Window
    {
        private Credentials credentials;

        public RSCredentialsDialog()
        {
            this.InitializeComponent();
            this.credentials = new Credentials();
            this.windowsCredentialsCheckBox.IsChecked = false;
            this.saveCredentialsCheckBox.IsChecked = false;
        }

        public RSCredentialsDialog(Credentials credentials)
        {
            this.InitializeComponent();
            this.credentials = credentials;
            this.nameTextBox.Text = credentials.UserName;
            this.passwordTextBox.Text = credentials.Password;
            this.domenTextBox.Text = credentials.Domen;
            this.windowsCredentialsCheckBox.IsChecked = credentials.WindowsCredentials;
            this.saveCredentialsCheckBox.IsChecked = true;
            // The text fields are enabled only when an explicit user name, password and domain are
            // in use, matching what the check box handler does later.
            this.chahgeFieldsStatus(!this.credentials.WindowsCredentials);

        }

        private void buttonOK_click(object sender, RoutedEventArgs e)
        {
            // In Windows credentials mode only the flag is set; the user name, password and domain
            // already on the object are left as they were.
            if(this.windowsCredentialsCheckBox.IsChecked == true)
            {
                credentials.WindowsCredentials = true;
                this.DialogResult = true;
            }
            else
            {
                // Fields are checked in the order user name, password, domain. The first empty one
                // shows a message, takes focus and returns without setting DialogResult, so the
                // dialog stays open.
                if (this.nameTextBox.Text.Equals(""))
                {
                    DXMessageBox.Show("Please enter your username", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.nameTextBox.Focus();
                    return;
                }
                if (this.passwordTextBox.Text.Equals(""))
                {
                    DXMessageBox.Show("Please enter your password", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.passwordTextBox.Focus();
                    return;
                }
                if (this.domenTextBox.Text.Equals(""))
                {
                    DXMessageBox.Show("Please enter your domain name", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.domenTextBox.Focus();
                    return;
                }
                // Values are copied only after all three checks pass, so a rejected OK leaves the
                // held credentials untouched.
                credentials.UserName = this.nameTextBox.Text;
                credentials.Password = this.passwordTextBox.Text;
                credentials.Domen = this.domenTextBox.Text;
                credentials.WindowsCredentials = this.windowsCredentialsCheckBox.IsChecked.Value;
                this.DialogResult = true;
            }
            
        }

        public Credentials getCredentials()
        {
            return this.credentials;
        }

        public bool isNeedSaveCredentials()
        {
            return this.saveCredentialsCheckBox.IsChecked.Value;
        }

        private void chahgeFieldsStatus(bool newStatus)
        {
            this.nameTextBox.IsEnabled = newStatus;
            this.passwordTextBox.IsEnabled = newStatus;
            this.domenTextBox.IsEnabled = newStatus;
        }

        private void windowsCredentialsCheckBox_changed(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Ticking the box disables the three text fields, and unticking it enables them again.
            this.chahgeFieldsStatus(!this.windowsCredentialsCheckBox.IsChecked.Value);
        }
    }
}
