/*
 * The export panel copies its suffix text box into Einstellungen.Zusatz and its EXIF checkbox into
 * Einstellungen.Save_EXIF through its change handlers. Zurücksetzen clears both, and the
 * constructor calls it.
 */
using System.Windows;
using System.Windows.Controls;

namespace rEASYze
{
    /// <summary>
    /// Interaktionslogik für Export_Control.xaml
    /// </summary>
    public partial class Export_Control : UserControl
    {
        public Export_Control()
        {
            InitializeComponent();
            Zurücksetzen();
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the panel keeps its layout space while invisible.
        /// </summary>
        public void Show_Control(bool show)
        {
            if (show)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Exporteinstellungen löschen
        /// </summary>
        public void Zurücksetzen()
        {
            this.txt_Zusatz.Text = string.Empty;
            this.chk_Save_EXIF.IsChecked = false;
        }

        private void txt_Zusatz_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each change copies the whole current text, so Zusatz always matches the box,
            // including when it is empty.
            Einstellungen.Zusatz = this.txt_Zusatz.Text;
        }

        private void chk_Save_EXIF_Checked(object sender, RoutedEventArgs e)
        {
            // The Checked and Unchecked handlers together keep Save_EXIF equal to the checkbox
            // state.
            Einstellungen.Save_EXIF = true;
        }

        private void chk_Save_EXIF_Unchecked(object sender, RoutedEventArgs e)
        {
            Einstellungen.Save_EXIF = false;
        }
    }
}
