/*
 * One selectable row for DroDownMenu: a label whose text and horizontal content alignment follow
 * Beschreibung and Orientation, and which turns to the active brush while the mouse moves over it
 * and back to the normal brush when it leaves.
 */
using System.Windows;
using System.Windows.Controls;

namespace rEASYze
{
    /// <summary>
    /// Interaktionslogik für DropDownItem.xaml
    /// </summary>
    public partial class DropDownItem : UserControl
    {
        /// <summary>
        /// The property setters below also copy each value onto lbl_Text, so set these through the
        /// properties to keep the label in step.
        /// </summary>
        string beschreibung;
        System.Windows.HorizontalAlignment orientation;

        /// <summary>
        /// Beschreibung,Text welcher angezeigt wird
        /// </summary>
        public string Beschreibung
        {
            get { return beschreibung; }
            set { beschreibung = value; lbl_Text.Content = beschreibung; }
        }
        /// <summary>
        /// Textausrichtung  links, mitte, rechts
        /// </summary>
        public HorizontalAlignment Orientation
        {
            get { return orientation; }
            set { orientation = value; lbl_Text.HorizontalContentAlignment = orientation; }
        }

        public DropDownItem()
        {
            InitializeComponent();
            lbl_Text.MouseMove += DropDownItem_MouseMove;
            lbl_Text.MouseLeave += DropDownItem_MouseLeave;
            lbl_Text.Foreground = Einstellungen.Normal_Brush;
        }

        void DropDownItem_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            lbl_Text.Foreground = Einstellungen.Normal_Brush;
        }

        void DropDownItem_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            lbl_Text.Foreground = Einstellungen.Aktive_Brush;
        }
    }
}
