/*
 * Shows the about box, with the version of the executing assembly written into its version label.
 */
using System;
using System.Windows;

namespace TPCore_Wrapper
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();

            lblVersion.Content = String.Format( "Version {0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version );
        }
    }
}
