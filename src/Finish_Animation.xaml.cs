/*
 * Fades BG_Icon in by raising its opacity 0.1 every 30 ms once Start runs, then stops the timer
 * and returns it to transparent.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace rEASYze
{
    /// <summary>
    /// Interaction logic for Finish_Animation.xaml
    /// </summary>
    public partial class Finish_Animation : UserControl
    {
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        public Finish_Animation()
        {

            InitializeComponent();
            BG_Icon.Opacity = 0;
            timer.Interval = new TimeSpan(0, 0, 0, 0, 30);
            timer.Tick += timer_Tick;
            // Input passes through this overlay to the controls beneath it.
            this.IsHitTestVisible = false;
            this.IsEnabled = false;
        }

        public void Start()
        {
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            BG_Icon.Opacity += .1;
            BG_Icon.InvalidateVisual();
            if (BG_Icon.Opacity >= 1)
            {
                timer.Stop();
                // Resetting to 0 lets a later Start replay the fade from transparent.
                BG_Icon.Opacity = 0;
                BG_Icon.InvalidateVisual();
            }
        }
    }
}
