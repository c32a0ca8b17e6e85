/*
 * A panel of six sliders for brightness, contrast, saturation, red, green and blue. On mouse down,
 * each slider writes its value into the shared GetFilter values and then rebuilds the live
 * preview. Update_ColorImage only does work while a preview image is active and this panel is the
 * shown control. It keeps Einstellungen.Show_Color_Settings in step with whether any factor
 * differs from 1, then shows the refreshed preview in Aktive_Image. Zurücksetzen resets the filter
 * values and the sliders together, and the constructor calls it, so a new panel starts neutral.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace rEASYze
{
    /// <summary>
    /// Interaction logic for ColorSetting_Grid.xaml
    /// </summary>
    public partial class ColorSetting_Grid : UserControl
    {
        public bool IsSettingsAktive { get; set; }

        public ColorSetting_Grid()
        {
            this.InitializeComponent();
            IsSettingsAktive = false;

            // A slider passes on its value only on MouseDown. The value from Get_Value is cast to
            // float because GetFilter holds float factors.
            Control_Brightness.MouseDown += Control_Brightness_MouseDown;
            Control_Contrast.MouseDown += Control_Contrast_MouseDown;
            Control_Saturation.MouseDown += Control_Saturation_MouseDown;
            Control_Red.MouseDown += Control_Red_MouseDown;
            Control_Green.MouseDown += Control_Green_MouseDown;
            Control_Blue.MouseDown += Control_Blue_MouseDown;

            // During construction this reset also calls Update_ColorImage, which returns early
            // because no preview image is active yet.
            Zurücksetzen();
        }
       
        /// <summary>
        /// Hidden is used rather than Collapsed, so the panel keeps its layout space while it is
        /// invisible.
        /// </summary>
        public void Show_Control(bool show)
        {
            if (show)
            {
                this.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        void Control_Blue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GetFilter.Blue_Value = (float)Control_Blue.Get_Value();
            Update_ColorImage();
        }

        void Control_Green_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GetFilter.Green_Value = (float)Control_Green.Get_Value();
            Update_ColorImage();
        }

        void Control_Red_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GetFilter.Red_Value = (float)Control_Red.Get_Value();
            Update_ColorImage();
        }

        void Control_Saturation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GetFilter.Saturation_Value = (float)Control_Saturation.Get_Value();
            Update_ColorImage();
        }

        void Control_Contrast_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GetFilter.Contrast_Value = (float)Control_Contrast.Get_Value();
            Update_ColorImage();
        }

        void Control_Brightness_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GetFilter.Brightness_Value = (float)Control_Brightness.Get_Value();
            Update_ColorImage();
        }

        public void Update_ColorImage()
        {
            // Without an active preview image there is nothing to redraw, and the
            // Show_Color_Settings flag stays as it was.
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            }
            // Only the visible colour panel may rebuild the preview, so changes made while another
            // control is shown do not replace its image.
            if (Einstellungen.Aktive_Show_Control != Einstellungen.Aktive_Control.Color_Settings_Control)
            {
                return;
            }

            // 1.0 is the neutral factor for every channel, and the floats are compared exactly.
            // For example, Brightness 1.2 with the rest at 1 sets the flag; sliding it back to
            // exactly 1 clears it again.
            if (GetFilter.Brightness_Value != 1.0f || GetFilter.Contrast_Value != 1.0f || GetFilter.Saturation_Value != 1.0f ||
               GetFilter.Red_Value != 1.0f || GetFilter.Green_Value != 1.0f || GetFilter.Blue_Value != 1.0f)
            {
                Einstellungen.Show_Color_Settings = true;
            }
            else
            {
                Einstellungen.Show_Color_Settings = false;
            }

            // The preview is rebuilt only after the flag is set. The result is then shown in this
            // panel's own image.
            Einstellungen.AktivePreviewImage.Update_Live_Preview_Image();

            Aktive_Image.Source = Einstellungen.AktivePreviewImage.Preview_Image;
        }

        public void Set_Aktive_Image()
        {
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            }
            // This goes through the same guards as any other refresh, so it has no effect while
            // another control is active.
            Update_ColorImage();
        }

        private void btn_Zurücksetzen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Zurücksetzen();
        }

        #region "Zurücksetzen"

        public void Zurücksetzen()
        {
            #region " Filtereinstellungen "

            GetFilter.Zurücksetzen();

            #endregion

            #region " Controls Zurücksetzen "

            Control_Brightness.Zurücksetzen();
            Control_Contrast.Zurücksetzen();
            Control_Saturation.Zurücksetzen();

            Control_Red.Zurücksetzen();
            Control_Green.Zurücksetzen();
            Control_Blue.Zurücksetzen();

            #endregion

            // The flag is cleared directly here because Update_ColorImage returns early when there
            // is no preview or another panel is shown, and it would then leave the old value in
            // place.
            Einstellungen.Show_Color_Settings = false ;
            Update_ColorImage();
        }

        public void RemoveImage()
        {
            // Only the displayed image is cleared; the GetFilter values and slider positions are
            // kept.
            Aktive_Image.Source = null;
        }

        #endregion

        private void btn_Anzeige_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            }
            // The single preview only opens when an image is active.
            Save_Images.Show_rEASYze_Single_Preview();
        }
    }
}
