using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace rEASYze
{
    /// <summary>
    /// Interaktionslogik für Settings_Control.xaml
    /// </summary>
    public partial class Settings_Control : UserControl
    {
        private string _type;

        private double Aktive_Value;

        /// <summary>
        /// Holt/Setzt den Typ dieser Einstellung
        /// </summary>
        public string Type
        {
            get { return this._type; }
            set { this._type = value; this.lbl_Text.Content = this._type; }
        }

        /// <summary>
        /// Holt/Setzt den kleinsten wert einer Einstellung
        /// </summary>
        public int Min_Value { get; set; }

        /// <summary>
        /// Holt/Setzt den Größten Wert einer Einstellung
        /// </summary>
        public int Max_Value { get; set; }

        /// <summary>
        /// Holt/Setzt die Schrittweite
        /// </summary>
        public double Step { get; set; }

        /// <summary>
        /// Initialisiert ein neues Objekt
        /// </summary>
        public Settings_Control()
        {
            InitializeComponent();
            this.Aktive_Value = 0;
            // Default step of 5 percent per click until a caller sets Step.
            this.Step = 5;
            this.Anzeige();

        }

        /// <summary>
        /// The bound is checked before stepping, so the value can pass Min_Value by up to one Step.
        /// </summary>
        private void BTN_LEFT_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.Aktive_Value > this.Min_Value)
            {
                this.Aktive_Value -= this.Step;
                this.Anzeige();
            }
        }

        private void BTN_Right_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Checked before stepping: with Max_Value 12 and Step 5, 10 becomes 15.
            if (this.Aktive_Value < this.Max_Value)
            {
                this.Aktive_Value += this.Step;
                this.Anzeige();
            }
        }

        private void Anzeige()
        {
            this.lbl_Value.Content = this.Aktive_Value.ToString();
            
            // Zero is the neutral setting and is shown plain; any other value is highlighted with
            // the active brush.
            if (this.Aktive_Value == 0)
            {
                this.lbl_Value.Foreground = Brushes.White;
                this.lbl_Value.FontWeight = FontWeights.Normal;
            }
            else
            {
               this.lbl_Value.Foreground = Einstellungen.Aktive_Brush;
               this.lbl_Value.FontWeight = FontWeights.Bold;
            }
           
            
        }

        /// <summary>
        /// Gibt den Wert dieser Einstellung zurück
        /// </summary>
        public double Get_Value()
        {
            // Converts the percent offset into a factor: 15 gives 1.15, -10 gives 0.9, 0 gives 1.
            return 1 + (this.Aktive_Value / 100);
        }

        private void btn_Zurücksetzen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Zurücksetzen();
        }

        /// <summary>
        /// Setzt die Einstellung auf seinen Auslieferungszustand
        /// </summary>
        public void Zurücksetzen()
        {
            this.Aktive_Value = 0;
            this.Anzeige();
        }
    }
}
