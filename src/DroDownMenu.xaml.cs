/*
 * A collapsible drop-down made of DropDownItem rows stacked in STP_Items. Clicking the control
 * opens or closes it, and leaving it with the mouse closes it. Clicking a row makes that row's
 * Beschreibung the shown text and AktiveText. The default that Zurücksetzen restores and that
 * Changed is measured against comes from SetItems or SetAktiveItem_By_Name.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace rEASYze
{
    /// <summary>
    /// Interaktionslogik für DroDownMenu.xaml
    /// </summary>
    public partial class DroDownMenu : UserControl
    {
        string Standart;

        public bool Drop { get; private set; }
        public DropDownItem Aktive_Item { get; private set; }
        public string AktiveText { get; private set; }
        public bool Changed { get; private set; }

        public DroDownMenu()
        {
            InitializeComponent();
            MouseDown += DroDownMenu_MouseDown;
            MouseLeave += DroDownMenu_MouseLeave;
            MouseMove += DroDownMenu_MouseMove;
            Drop = false;
            STP_Items.Height = 0;
            Changed = false;
            // Standart is still null here, so the label starts empty and AktiveText is null.
            Zurücksetzen();
        }

        void DroDownMenu_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            lbl_StartText.Opacity = 0.5;
        }

        void DroDownMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Drop = false;
            DropInOut(Drop);
            lbl_StartText.Opacity = 1;
        }

        void DroDownMenu_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click on a row bubbles up here after item_MouseDown, so picking an item also
            // closes the list.
            Drop = !Drop;
            DropInOut(Drop);
        }

        public void SetItems(DropDownItem item)
        {
            STP_Items.Children.Add(item);
            lbl_StartText.Content = item.Beschreibung;
            lbl_StartText.HorizontalAlignment = item.Orientation;
            item.MouseDown += item_MouseDown;
            AktiveText = item.Beschreibung;
            // Each call overwrites the default, so after several items are added the last one is
            // shown and is the default; Aktive_Item is not set here.
            Standart = item.Beschreibung;
        }

        public void SetAktiveItem_By_Name(string name)
        {
            for(int a = 0; a < STP_Items.Children.Count;a++)
            {
                DropDownItem item = STP_Items.Children[a] as DropDownItem;
                // The loop does not stop at a match, so with duplicate names the last one wins,
                // and no match leaves everything unchanged.
                if (item.Beschreibung == name)
                {
                    lbl_StartText.Content = item.Beschreibung;
                    lbl_StartText.HorizontalAlignment = item.Orientation;
                    AktiveText = item.Beschreibung;
                    Standart = item.Beschreibung;
                    Aktive_Item = item;
                }
            }
        }

        public void Clear()
        {
            // Only the rows are removed; Standart, AktiveText and Aktive_Item keep their values.
            STP_Items.Children.Clear();
        }

        void item_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DropDownItem di = sender as DropDownItem;
            lbl_StartText.Content = di.Beschreibung;
            AktiveText = di.Beschreibung;
            Aktive_Item = di;
            // Only picking the default counts as no change: the last item added by SetItems, or
            // the one SetAktiveItem_By_Name chose.
            if(di.Beschreibung != Standart)
            {
                lbl_StartText.Foreground = Einstellungen.Aktive_Brush;
                Changed = true;
            }
            else
            {
                lbl_StartText.Foreground = Einstellungen.Normal_Brush;
                Changed = false;
            }
        }

        public void Zurücksetzen()
        {
            // Restores the default text and the normal colour but leaves Changed and Aktive_Item
            // as they were.
            lbl_StartText.Content = Standart;
            lbl_StartText.Foreground = Einstellungen.Normal_Brush;
            AktiveText = Standart;
        }


        private void DropInOut(bool drop)
        {
            if (drop)
            {
              
                // Each row gets 25 units and the header 35, so four items give a list of 100 and a
                // control height of 135.
                STP_Items.Height = STP_Items.Children.Count * 25;
                Height = STP_Items.Height + 35;                
            }
            else
            {
                STP_Items.Height = 0;
                Height = 35;
            }
        }

        
    }
}
