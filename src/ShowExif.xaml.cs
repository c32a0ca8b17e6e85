/*
 * Reads camera EXIF tags from an image file and shows them as formatted text in this control's
 * labels. Show_Exif_Data first clears everything through Zurücksetzen and opens the file as a GDI+
 * Bitmap. It then reads each tag by its numeric id and formats it into the Cam_ properties, and
 * only after that copies them into the labels. Any exception while reading puts the control back
 * into its placeholder state, so an image that lacks even one of the tags shows no data at all.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Drawing.Imaging;
using System.Drawing;

namespace rEASYze
{
    public partial class Show_Exif : UserControl
    {
        /// <summary>
        /// Each Cam_ property holds the formatted value from the last successful read, or an empty
        /// string after a reset or a failed read.
        /// </summary>
        public string Cam_Corporate { private set; get; }
        public string Cam_Name { private set; get; }
        public string Cam_Date { private set; get; }
        public string Cam_Belichtung { private set; get; }
        public string Cam_Blende { private set; get; }
        public string Cam_Iso { private set; get; }
        public string Cam_Brennweite { private set; get; }

        public Show_Exif()
        {
            InitializeComponent();
        }

        public void Show_Exif_Data(string Image_Path)
        {
            // Clearing first keeps the values of a previous image from staying visible if this one
            // fails.
            Zurücksetzen();
            Bitmap Bilddatei = null;
            try
            {
                Bilddatei = new Bitmap(Image_Path);
                System.Text.Encoding Cameraencod = System.Text.Encoding.ASCII;
                // GetPropertyItem throws when the tag is absent, which sends control to the catch
                // and blanks every value.
                PropertyItem CamCorporat = Bilddatei.GetPropertyItem(0x010F);
                // EXIF ASCII values end with a terminating null byte, so Len - 1 leaves that byte
                // out of the string.
                Cam_Corporate = Cameraencod.GetString(CamCorporat.Value, 0, CamCorporat.Len - 1);
                PropertyItem CamName = Bilddatei.GetPropertyItem(0x0110);
                Cam_Name = Cameraencod.GetString(CamName.Value, 0, CamName.Len - 1);
                PropertyItem CamDatum = Bilddatei.GetPropertyItem(0x9003);
                Cam_Date = Cameraencod.GetString(CamDatum.Value, 0, CamDatum.Len - 1);
                PropertyItem CamBelichtung = Bilddatei.GetPropertyItem(0x829A);
                // Rational tags hold an unsigned numerator in the first four bytes and the
                // denominator in the next four.
                uint BLeichtung_Z = BitConverter.ToUInt32(CamBelichtung.Value, 0);
                // Below one second the value is shown as 1/(N/Z) using integer division, e.g.
                // 10/2500 gives "1/250 sec." and 3/1000 gives "1/333 sec.".
                uint BLeichtung_N = BitConverter.ToUInt32(CamBelichtung.Value, 4);
                // One second or longer is shown as seconds, e.g. 25 / 10 as "2.5 sec.".
                Cam_Belichtung = BLeichtung_Z >= BLeichtung_N ? ((double)BLeichtung_Z / (double)BLeichtung_N).ToString() + " sec."
                    : (BLeichtung_Z / BLeichtung_Z).ToString() + "/" + (BLeichtung_N / BLeichtung_Z).ToString() + " sec.";
                PropertyItem CamBlende = Bilddatei.GetPropertyItem(0x829D);
                uint Blende_Z = BitConverter.ToUInt32(CamBlende.Value, 0);
                uint Blende_N = BitConverter.ToUInt32(CamBlende.Value, 4);
                // The f-number is the rational as a decimal, e.g. 28/10 gives "F/2.8".
                Cam_Blende = "F/" + ((double)Blende_Z / (double)Blende_N).ToString();
                PropertyItem CamIso = Bilddatei.GetPropertyItem(0x8827);
                // ISO speed is read as a 16-bit value from the first two bytes, e.g. 400 gives
                // "ISO-400".
                Cam_Iso = "ISO-" + BitConverter.ToInt16(CamIso.Value, 0).ToString();
                PropertyItem CamBrennweite = Bilddatei.GetPropertyItem(0x920A);
                // Integer division drops any fraction of the focal length, e.g. 185/10 gives
                // "18mm".
                Cam_Brennweite = (BitConverter.ToInt32(CamBrennweite.Value, 0) / BitConverter.ToInt32(CamBrennweite.Value, 4)).ToString() + "mm";

                // Labels are filled only after every tag has been read, so the display never shows
                // a partial set.
                lbl_Cam_Name.Content = Cam_Corporate + " - " + Cam_Name;
                lbl_Cam_Date.Content = Cam_Date;
                lbl_Cam_Belichtung.Content = Cam_Belichtung;
                lbl_Cam_Blende.Content = Cam_Blende;
                lbl_Cam_Iso.Content = Cam_Iso;
                lbl_Cam_Brennweite.Content = Cam_Brennweite;

                Bilddatei.Dispose();
                CamCorporat = null;
                CamName = null;
                CamDatum = null;
                CamIso = null;
                CamBrennweite = null;
            }
            catch (Exception) { Zurücksetzen(); }
            finally
            {
                // Disposing in finally releases the image file even when reading threw.
                if (Bilddatei != null) { Bilddatei.Dispose(); }
            }
        }

        public void Zurücksetzen()
        {
            Cam_Corporate = string.Empty;
            Cam_Name = string.Empty;
            Cam_Date = string.Empty;
            Cam_Belichtung = string.Empty;
            Cam_Blende = string.Empty;
            Cam_Iso = string.Empty;
            Cam_Brennweite = string.Empty;

            lbl_Cam_Name.Content = "- - -";
            lbl_Cam_Date.Content = "- - -";
            lbl_Cam_Belichtung.Content = "- - -";
            lbl_Cam_Blende.Content = "- - -";
            lbl_Cam_Iso.Content = "- - -";
            lbl_Cam_Brennweite.Content = "- - -";
        }

        /// <summary>
        /// Drops the last character when it is the digit 0, e.g. "2.50" becomes "2.5"; any other
        /// text is returned unchanged.
        /// </summary>
        private string Remove_Last_Null(string Text)
        {
            int Last = Text.LastIndexOf("0");
            if (Last == Text.Length - 1)
            { Text = Text.Remove(Last, 1); }
            return Text;
        }
    }
}
