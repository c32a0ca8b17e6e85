/*
 * Keeps a strip of Item_Images entries in the STP_Slider panel, one per Edit_Image, and tracks
 * which entry is selected. AddItems rebuilds the strip and selects the entry at index 0. Mouse
 * clicks go through I_MouseDown to SetAktiveItem, while Zurücksetzen and RemoveImage clear the
 * selection. AktiveItem and AktiveImage are set together as the current selection, Drop_Icon is
 * visible only while the panel is empty, and Update_Name renames every entry by its panel
 * position.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace rEASYze
{
    public partial class Imageslider : UserControl
    {
        public Edit_Image AktiveImage { get; private set; }
        public Item_Images AktiveItem { get; set; }

        public Imageslider()
        {
            InitializeComponent();
            ScrollBar.Focusable = false;
        }

        public void AddItems(List<Edit_Image> images)
        {
            // An empty list returns early, so the current strip, selection and names stay as they
            // were.
            if (images.Count == 0)
            {
                return;
            }

            STP_Slider.Children.Clear();
            foreach (Edit_Image item in images)
            {
                Item_Images newItem = new Item_Images();
                newItem.Aktive_Image = item;
                newItem.MouseDown += I_MouseDown;
                // Inserting at index 0 reverses the order: for images A, B, C the panel holds C,
                // B, A, so the entry selected below is the last image of the list.
                STP_Slider.Children.Insert(0, newItem);
            }

            // Selektion Erstes Bild
            Item_Images getItem = STP_Slider.Children[0] as Item_Images;
            getItem.Aktive = true;
            AktiveItem = getItem;
            AktiveImage = getItem.Aktive_Image;

            Show_Drop_Icon();
            // Names are refreshed after every rebuild so the numbering matches the new panel
            // order.
            Update_Name();
        }

        public void SetImageCount(int count)
        {
            // Drop icon visibility is worked out from the panel's current child count.
            Show_Drop_Icon();
        }

        private void Show_Drop_Icon()
        {
            if (STP_Slider.Children.Count == 0)
            {
                Drop_Icon.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Drop_Icon.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public void SetAktiveItem(Item_Images aktive)
        {
            AktiveItem = aktive;
            AktiveItem.Aktive = true;
            AktiveImage = aktive.Aktive_Image;

            // Every other entry in the panel is unmarked, which leaves the chosen one as the only
            // active entry.
            foreach (Item_Images item in STP_Slider.Children)
            {
                if (item != AktiveItem)
                {
                    item.Aktive = false;
                }
            }
        }

        #region maus

        private void I_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Item_Images item = sender as Item_Images;
            SetAktiveItem(item);
        }

        #endregion maus

        public void Zurücksetzen()
        {
            AktiveImage = null;
            AktiveItem = null;

            STP_Slider.Children.Clear();

            Show_Drop_Icon();
        }

        public void RemoveImage()
        {
            STP_Slider.Children.Remove(AktiveItem);
            // After removal no entry is selected, and Update_Name renumbers the entries that
            // remain.
            AktiveImage = null;
            AktiveItem = null;

            Update_Name();
        }

        public void Update_Name()
        {
            // Numbering follows panel position: with New_Image_Name "Foto" and three entries, they
            // become "Foto (1)", "Foto (2)" and "Foto (3)", so removing an entry shifts the
            // numbers of the entries after it.
            for (int i = 0; i < STP_Slider.Children.Count; i++)
            {
                Item_Images item = STP_Slider.Children[i] as Item_Images;
                if (Einstellungen.New_Image_Name != string.Empty)
                {
                    item.Aktive_Image.Aktive_Name = Einstellungen.New_Image_Name + " (" + (i + 1) + ")";
                    item.lbl_FileName.Content = item.Aktive_Image.Aktive_Name;
                }
                else
                {
                    // Without a configured name, each entry falls back to its OriginalName, which
                    // undoes any earlier numbering.
                    item.Aktive_Image.Aktive_Name = item.OriginalName;
                    item.lbl_FileName.Content = item.Aktive_Image.Aktive_Name;
                }
            }
        }
    }
}
