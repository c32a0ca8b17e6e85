using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace rEASYze
{
    /// <summary>
    /// Interaction logic for Item_Images.xaml
    /// </summary>
    public partial class Item_Images : UserControl
    {
        // Field for the Image Class object
        private Edit_Image aktive_image;
        // Filed for the Object to hold the entered  description
        private string beschreibung;
        // Field to holds if the selected item aktive or not aktive
        private bool aktive;

        /// <summary>
        /// attach the aktive image 
        /// </summary>
        public Edit_Image Aktive_Image
        {
            get { return aktive_image; }
            // The setter rebuilds the preview and overwrites the label with the file name,
            // replacing any earlier Beschreibung. A null value throws inside SetPreview.
            set { aktive_image = value; SetPreview(); }
        }

        /// <summary>
        /// For the description in the label
        /// </summary>
        public string Beschreibung
        {
            get { return beschreibung; }
            set 
            { 
                beschreibung = value; 
                lbl_FileName.Content = beschreibung; 
            }
        }
        /// <summary>
        /// For show the background and change the color
        /// if the item is selected or not
        /// </summary>
        public bool Aktive
        {
            get { return aktive; }
            set 
            {
                aktive = value; 
                
                // The active state owns the label colour. The hover handlers below return early
                // while active so they do not override Aktive_Brush.
                if (aktive)
                {
                    lbl_FileName.Foreground = Einstellungen.Aktive_Brush;
                    Ring.Fill = Einstellungen.Aktive_Brush;
                }
                else
                {
                    lbl_FileName.Foreground = Brushes.DarkGray;
                    Ring.Fill = Brushes.Transparent;
                    
                }
            }
        }

        /// <summary>
        /// original filename
        /// </summary>
        public string OriginalName { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        public Item_Images()
        {
            InitializeComponent();
            IMG_Preview.Cursor = Cursors.Hand; // change the cursor shape at the image
            this.Cursor = Cursors.Hand;
            this.Width = 175;
            this.Height= 50;

            // for editing the 'Aktive' property
            this.MouseMove +=new MouseEventHandler(Item_Images_MouseMove);
            this.MouseLeave+= new MouseEventHandler(Item_Images_MouseLeave);
        }

        /// <summary>
        /// Leaving the item restores the inactive colour after the lighter hover colour set in
        /// MouseMove.
        /// </summary>
        private void Item_Images_MouseLeave(object sender, MouseEventArgs e)
        {
            if (aktive)
            {
                return;
            }
            else
            {
                lbl_FileName.Foreground = Brushes.DarkGray;
            }
        }

        private void Item_Images_MouseMove(object sender, MouseEventArgs e)
        {
            if (aktive)
            {
                return;
            }
            else
            {
                lbl_FileName.Foreground = Brushes.Gray;  
            }
        }

        /// <summary>
        /// Shows the preview image on the selected item
        /// </summary>
        public void SetPreview()
        {
            // Reads Aktive_Image without a null check, so it must be assigned first;
            // Aktive_Image's setter ensures that.
            OriginalName = Aktive_Image.Get_Image_Name();
            lbl_FileName.Content = OriginalName;
            if (Aktive_Image.Thumb_Image != null)
            {
                Show_Preview_Image(true);
            }
            else
            {
                Show_Preview_Image(false);
            }
        }

        /// <summary>
        /// Calculate the correct view 
        /// </summary>
        /// <param name="image"></param>
        private void Show_Preview_Image(bool image)
        {
            if (image)
            {
                IMG_Preview.Visibility = Visibility.Visible;
                Ring.Visibility = Visibility.Visible;
                IMG_Preview.Fill = Aktive_Image.Thumb_Image;
                lbl_FileName.Margin = new Thickness(55, 0, 0, 0);
                this.Height = 50;
                Item.Height = 50;
            }
            else
            {
                // Without a thumbnail the ring and preview are hidden, the label moves to the left
                // edge, and the row shrinks to half height (25 instead of 50).
                IMG_Preview.Visibility = Visibility.Hidden;
                Ring.Visibility = Visibility.Hidden;
                lbl_FileName.Margin = new Thickness(0, 0, 0, 0);
                this.Height = 25;
                Item.Height = 25;
            }
        }
    }
}
