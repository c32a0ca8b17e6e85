/*
 * Shows a list of bitmap previews one at a time in a window centred on the application's main
 * window, with a label reading "current / total". The left and right arrow keys and two buttons
 * step through the list without wrapping around. Zähler holds the current index and maxCount its
 * upper bound. Clear empties the list given to the constructor and detaches the shown image.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace rEASYze
{
    /// <summary>
    /// Interaktionslogik für PreviewWindow.xaml
    /// </summary>
    public partial class PreviewWindow : Window
    {
        /// <summary>
        /// Same list object the caller passed in, not a copy, so Clear also empties the caller's
        /// list.
        /// </summary>
        List<System.Windows.Media.Imaging.BitmapImage> Preview_Image_List;
        int maxCount;
        /// <summary>
        /// Index of the shown image; it starts at 0 and stays between 0 and maxCount.
        /// </summary>
        int Zähler;

        public PreviewWindow(List<BitmapImage> prev_images)
        {
            InitializeComponent();

            this.Preview_Image_List = prev_images;

            // With an empty list the window shows no image and no counter text, and it gets no key
            // or hover handlers and no owner.
            if(this.Preview_Image_List.Count == 0)
            {
                return;
            }

            // Highest valid index; for example, 3 images give 2.
            maxCount = this.Preview_Image_List.Count - 1;

            this.Image_Layer.Source = this.Preview_Image_List[0];

            // BG Grid left
            this.btn_Left.MouseMove += (System.Object a, MouseEventArgs e) => {
                // Hovering dims the arrow to half opacity until the mouse leaves.
                this.btn_Left.Opacity = 0.5;
            };

            this.btn_Left.MouseLeave += (System.Object a, MouseEventArgs e) => {
                this.btn_Left.Opacity = 1.0;
            };

            // BG Grid right
            this.btn_Right.MouseMove += (System.Object a, MouseEventArgs e) => {
                this.btn_Right.Opacity = 0.5;
            };

            this.btn_Right.MouseLeave += (System.Object a, MouseEventArgs e) => {
                this.btn_Right.Opacity = 1.0;
            };

            Counter(0);

            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            this.PreviewKeyDown += PreviewWindow_PreviewKeyDown;
        }

        // Close and clear Preview Images
        public void Clear()
        {
            // Nulls each entry before clearing. Afterwards the list field is null, so the Move
            // methods return at their guard instead of indexing into it.
            for (int i = 0; i < this.Preview_Image_List.Count; i++)
            {
                this.Preview_Image_List[i] = null;
            }

            this.Preview_Image_List.Clear();
            this.Preview_Image_List = null;
            this.Image_Layer.Source = null;
        }

        // Default constructor
        public PreviewWindow() 
        {
            // Leaves the list null; if a Move method is reached, its null check returns at once.
            InitializeComponent();
        }

        private void PreviewWindow_PreviewKeyDown(Object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Left)
            {
                Move_Left();
            }

            if(e.Key == Key.Right)
            {
                Move_Right();
            }
        }

        private void btn_Left_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Move_Left();
        }

        private void btn_Right_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Move_Right();
        }

        // Move

        private void Move_Left()
        {
            if(this.Preview_Image_List == null || this.Preview_Image_List.Count == 0)
            {
                return;
            }

            // Stops at the first image instead of wrapping; at index 0 the same image is simply
            // set again.
            if(this.Zähler > 0)
            {
                this.Zähler--;
            }

            this.Image_Layer.Source = this.Preview_Image_List[this.Zähler];
            this.Counter(this.Zähler);
        }

        private void Move_Right()
        {
            if(this.Preview_Image_List == null || this.Preview_Image_List.Count == 0)
            {
                return;
            }

            // Stops at maxCount the same way, so the last image stays shown.
            if(this.Zähler < this.maxCount)
            {
                this.Zähler++;
            }

            this.Image_Layer.Source = this.Preview_Image_List[this.Zähler];
            this.Counter(this.Zähler);
        }

        private void Counter(int zahl)
        {
            // Shows a 1-based position; for example, index 0 of 3 images reads "1 / 3".
            this.lbl_ImgCounter.Content = (zahl + 1).ToString() + " / " + this.Preview_Image_List.Count.ToString();
        }
    }
}
