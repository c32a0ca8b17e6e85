/*
 * Holds the settings of one label, which is text or an image placed on a picture, and converts
 * them to and from a form that can be stored in a file. BeschriftungsBild is the live form, with
 * WPF brushes, a typeface and a decoded image. BeschriftungsBild_Save mirrors it, keeping colours
 * and font as strings and the image as PNG bytes. Beschriftung_Save groups five saved labels by
 * position and writes or reads them with BinaryFormatter. To save, construct
 * BeschriftungsBild_Save from a live object; to restore, pass a saved object to Load.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace rEASYze
{
    public class BeschriftungsBild
    {
        public enum Position
        {
            LinksOben,
            RechtsOben,
            LinksUnten,
            RechtsUnten,
            Mitte
        }

        public int TextScale { get; set; }
        public string Text { get; set; }
        public Brush Farbe { get; set; }
        public Typeface SchriftArt { get; set; }
        public ImageSource BildSource { get; set; }
        public int ProzentBild { get; set; }
        public int Abstand_Prozent { get; set; }
        public double OpacityBild { get; set; }
        public double Opacity_BG_text { get; set; }
        public Brush Farbe_BG_Text { get; set; }

        public bool ShowBeschriftung { get; set; }
        public bool Show_BeschriftungsGRID { get; set; }
        /// <summary>
        /// Zurücksetzen leaves this unchanged, so a new instance starts at LinksOben, the enum's
        /// zero value, and a reset keeps the previous position.
        /// </summary>
        public Position Text_Position { get; set; }

        public BeschriftungsBild()
        {
            Zurücksetzen();
        }

        /// <summary>
        /// Scales the image so its longer side becomes ProzentBild percent of OriginalWith, keeping
        /// the aspect ratio. For example, OriginalWith 1000 and ProzentBild 40 give 400, and an
        /// 800×600 image gets factor 0.5, giving 400×300. BildSource must not be null, and
        /// fractions are truncated by the int casts.
        /// </summary>
        public System.Drawing.Size GetImageSize(int OriginalWith)
        {
            // Dividing by 100.0 forces floating-point math, so a width under 100 does not become
            // 0.
            double prozent = (OriginalWith / 100.0) * ProzentBild;

            double size = (BildSource.Width > BildSource.Height) ? prozent / BildSource.Width : prozent / BildSource.Height;

            double filter_widh = BildSource.Width * size;
            double filter_height = BildSource.Height * size;

            return new System.Drawing.Size((int)filter_widh, (int)filter_height);
        }

        /// <summary>
        /// Restores the default look; the constructor relies on it to set every field except
        /// Text_Position.
        /// </summary>
        public void Zurücksetzen()
        {
            Text = string.Empty;
            Farbe = Brushes.White;
            Farbe_BG_Text = Brushes.Gray;
            SchriftArt = new Typeface("Arial");
            TextScale = 40;

            ProzentBild = 40;
            OpacityBild = 1.0;

            Opacity_BG_text = 0.05;
            Abstand_Prozent = 2;

            BildSource = null;

            ShowBeschriftung = false;
            Show_BeschriftungsGRID = false;
        }

        public void Load(BeschriftungsBild_Save besch)
        {
            TextScale = besch.TextScale;

            Text = besch.Text;

            // The string comes from Brush.ToString in the save constructor, for example
            // "#FFFFFFFF". ConvertFromString throws if the text is not a colour, and Load has no
            // catch.
            SolidColorBrush Text_brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(besch.Farbe));
            Text_brush.Freeze();
            Farbe = Text_brush;

            SolidColorBrush BG_Text_brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(besch.Farbe_BG_Text));
            BG_Text_brush.Freeze();
            Farbe_BG_Text = BG_Text_brush;
            // Only the family name was stored, so style and weight return as the defaults.
            SchriftArt = new Typeface(besch.SchriftArt);
            BildSource = ImageSourceFromByte(besch.BildSource);
            ProzentBild = besch.ProzentBild;
            Abstand_Prozent = besch.Abstand_Prozent;
            OpacityBild = besch.OpacityBild;
            Opacity_BG_text = besch.Opacity_BG_Text;

            ShowBeschriftung = besch.ShowBeschriftung;
            Show_BeschriftungsGRID = besch.Show_BeschriftungsGRID;
            // The two Position enums are cast by number, so their members must stay in the same
            // order.
            Text_Position = (Position)besch.Text_Position;
        }

        /// <summary>
        /// Returns null for null input, so a label saved without an image loads without one.
        /// </summary>
        private BitmapImage ImageSourceFromByte(byte[] source)
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                MemoryStream mem = new MemoryStream(source);
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, which is why the stream can be
                // closed right after.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = mem;
                image.EndInit();
                // A frozen image can be shared across threads and no longer holds on to the
                // stream.
                image.Freeze();
                mem.Close();
                return image;
            }
        }
    }

    /// <summary>
    /// Each field holds a plain string, number or byte array, so BinaryFormatter can write it
    /// without WPF types.
    /// </summary>
    [Serializable]
    public class BeschriftungsBild_Save
    {
        public enum Position
        {
            LinksOben,
            RechtsOben,
            LinksUnten,
            RechtsUnten,
            Mitte
        }

        public int TextScale { get; set; }
        public string Text { get; set; }
        public string Farbe { get; set; }
        public string SchriftArt { get; set; }
        public byte[] BildSource { get; set; }
        public int ProzentBild { get; set; }
        public int Abstand_Prozent { get; set; }
        public double Opacity_BG_Text { get; set; }
        public string Farbe_BG_Text { get; set; }
        public double OpacityBild { get; set; }
        public bool ShowBeschriftung { get; set; }
        public bool Show_BeschriftungsGRID { get; set; }
        public Position Text_Position { get; set; }

        public BeschriftungsBild_Save(BeschriftungsBild besch)
        {
            TextScale = besch.TextScale;

            Text = besch.Text;
            Farbe = besch.Farbe.ToString();
            // Stores only the font family name; the style, weight and stretch of the Typeface are
            // dropped.
            SchriftArt = besch.SchriftArt.FontFamily.ToString();
            BildSource = ImageToByteArray(besch.BildSource);

            ProzentBild = besch.ProzentBild;
            Abstand_Prozent = besch.Abstand_Prozent;

            OpacityBild = besch.OpacityBild;
            Opacity_BG_Text = besch.Opacity_BG_text;
            Farbe_BG_Text = besch.Farbe_BG_Text.ToString();

            ShowBeschriftung = besch.ShowBeschriftung;
            Show_BeschriftungsGRID = besch.Show_BeschriftungsGRID;
            Text_Position = (Position)besch.Text_Position;
        }

        /// <summary>
        /// Encodes any BitmapSource as PNG. A null source, or one that is not a BitmapSource, gives
        /// null.
        /// </summary>
        private byte[] ImageToByteArray(ImageSource source)
        {
            byte[] data = null;
            BitmapSource cur = source as BitmapSource;
            PngBitmapEncoder png = new PngBitmapEncoder();
            if (cur != null)
            {
                png.Frames.Add(BitmapFrame.Create(cur));
                using (MemoryStream Stream = new MemoryStream())
                {
                    png.Save(Stream);
                    data = Stream.ToArray();
                }
                return data;
            }
            return null;
        }
    }

    /// <summary>
    /// Keeps one saved label for each of the five position slots; any slot may be null.
    /// </summary>
    [Serializable]
    class Beschriftung_Save
    {
        public BeschriftungsBild_Save Links_Oben { get; set; }
        public BeschriftungsBild_Save Rechts_Oben { get; set; }

        public BeschriftungsBild_Save Links_Unten { get; set; }
        public BeschriftungsBild_Save Rechts_Unten { get; set; }

        public BeschriftungsBild_Save Mitte { get; set; }

        /// <summary>
        /// Errors while writing go on to the caller; the file is closed either way.
        /// </summary>
        public void Serialize(string patch)
        {
            // FileMode.Create overwrites an existing file or truncates it.
            using (FileStream writer = new FileStream(patch, FileMode.Create, FileAccess.Write))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(writer, this);
            }
        }

        /// <summary>
        /// Ignores this instance and returns a new object. It returns null if the file is missing,
        /// unreadable or holds a type the binder rejects, because every exception is swallowed.
        /// </summary>
        public Beschriftung_Save Deserialize(string patch)
        {
            try
            {
                using (FileStream reader = new FileStream(patch, FileMode.Open, FileAccess.Read))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter fs = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    fs.Binder = new SaveTypeBinder();
                    var Besch = (Beschriftung_Save)fs.Deserialize(reader);
                    return Besch;
                }
            }
            catch (Exception e)
            {
            }
            return null;
        }

        private sealed class SaveTypeBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Matches the full type name only and ignores the assembly name. Any other type
                // throws, and Deserialize turns that into null.
                Type[] allowed = { typeof(Beschriftung_Save), typeof(BeschriftungsBild_Save), typeof(BeschriftungsBild_Save.Position) };
                foreach (Type t in allowed)
                {
                    if (t.FullName == typeName)
                    {
                        return t;
                    }
                }
                throw new System.Runtime.Serialization.SerializationException("Unexpected type: " + typeName);
            }
        }
    }
}
