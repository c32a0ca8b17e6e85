using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

namespace rEASYze
{
    /// <summary>
    /// Interaction logic for INFO_Window.xaml
    /// </summary>
    public partial class INFO_Window : Window
    {
        public INFO_Window()
        {
            // Owner must be set before the window is shown for CenterOwner to take effect. This
            // needs Application.Current.MainWindow to exist already.
            InitializeComponent();
            // Set just the Owner and the Windowstartup location property and the window knows where to open
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            //open the url in an new browser window
            try
            {
                // Any failure to start the browser is swallowed, so a missing handler does not
                // crash the about window.
                Process.Start(new ProcessStartInfo("http://www.photo-tool.example/"));
            }
            catch (Exception) { }
        }

        private void BTN_DONATION_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //open the url in an new browser window
            try
            {
                Process.Start(new ProcessStartInfo("https://www.paypal.me/ExampleDonation"));
            }
            catch (Exception) { }
        }
    }
}
