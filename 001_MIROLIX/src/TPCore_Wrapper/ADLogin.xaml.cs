using System.Windows;

namespace TPCore_Wrapper
{
    /// <summary>
    /// Asks for the user name when external authentication is enabled. Cancel leaves UserName
    /// empty.
    /// </summary>
    public partial class ADLogin : Window
    {
        public string UserName { get; set; } = "";

        public ADLogin()
        {
            InitializeComponent();
        }

        private void btnOK_Click( object sender, RoutedEventArgs e )
        {
            UserName = txtUserName.Text;
            DialogResult = true;
        }
    }
}
