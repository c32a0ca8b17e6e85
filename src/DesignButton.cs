/*
 * A WPF user control that looks like a button. Its properties write directly into the named label
 * and background grid, and mouse handlers fade the grid while the pointer is over it. The colour
 * properties overwrite each other, so whichever of Aktivate and Cancel_Button is set last decides
 * the background.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace rEASYze
{
    public partial class DesignButton : UserControl
    {
        #region Deklarationen



        #endregion
        #region Properties
        private string _buttonText;
        public string ButtonText
        {
            get { return _buttonText; }
            set
            {
                _buttonText = value;
                // There is no binding, so the label changes only through this setter.
                lbl_Name.Content = _buttonText;
            }
        }
        private bool _aktivate;
        public bool Aktivate
        {
            get { return _aktivate; }
            set
            {
                _aktivate = value;
                // False always restores white, which also replaces any orange that Cancel_Button
                // set earlier.
                if (_aktivate)
                    bg_grid.Background = Einstellungen.Aktive_Brush;
                else
                    bg_grid.Background = Brushes.White;
            }
        }
        private bool _cancel_Button;
        public bool Cancel_Button
        {
            get { return _cancel_Button; }
            set
            {
                _cancel_Button = value;
                // Setting false leaves the current colours as they are.
                if (_cancel_Button)
                {
                    bg_grid.Background = Brushes.Orange;
                    lbl_Name.Foreground = Brushes.Black;
                }
            }
        }
        #endregion
        #region Methoden
        public DesignButton()
        {
            InitializeComponent();
            // The handlers are attached after InitializeComponent because bg_grid exists only from
            // then on.
            bg_grid.MouseMove += new MouseEventHandler(bg_grid_MouseMove);
            bg_grid.MouseLeave += new MouseEventHandler(bg_grid_MouseLeave);
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        void bg_grid_MouseLeave(object sender, MouseEventArgs e)
        {
            bg_grid.Opacity = 1;
            bg_grid.InvalidateVisual();
        }

        void bg_grid_MouseMove(object sender, MouseEventArgs e)
        {
            // MouseMove fires repeatedly while hovering, so the opacity stays at 0.3 until
            // MouseLeave sets it back to 1.
            bg_grid.Opacity = 0.3;
            bg_grid.InvalidateVisual();
        }
        #endregion
    }
}
