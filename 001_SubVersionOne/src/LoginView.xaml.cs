/*
 * Login form bound to the shared MainStatic.Credentials object, so values typed here land in the
 * instance other code reads. Login copies the fields into it, marks the app busy, can store them
 * encrypted, and broadcasts a LoginMessage. Cancel broadcasts a CloseDialogMessage.
 */
using System.Windows;
using System.Windows.Controls;
using SubVersionOne.Message;

namespace SubVersionOne
{
    public partial class LoginView : UserControl
    {
        public VersionOneCredentials ViewModel => DataContext as VersionOneCredentials;
        public LoginView()
        {
            InitializeComponent();
            DataContext = ViewModelLocator.MainStatic.Credentials;
        }

       

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.UserName = UserName.Text;
            ViewModel.Password = Password.Password;
            // This form offers only name and password login, so Windows authentication is always
            // turned off.
            ViewModel.WindowsAuth = false;
            ViewModel.ApplicationUrl = VersionOneUrl.Text;

            ViewModelLocator.MainStatic.IsBusy = true;
            // Runs before the message is sent, so the stored file already holds these values when
            // receivers act.
            if (SavePwd.IsChecked == true)
            {
                PasswordManager.Save(ViewModel);
            }

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new LoginMessage("Success"));
            
        }

        private void Cancel_Click_1(object sender, RoutedEventArgs e)
        {
            // FormHost closes the dialog with Cancel.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new CloseDialogMessage("Cancel"));
        }
    }
}
