/*
 * A WPF message window with up to two buttons, whose captions come from the constructor; a null
 * caption hides that button. Clicking a button stores its caption in Result and true (positive) or
 * false (negative) in BoolResult, then closes the window. Callers therefore read these properties
 * after ShowDialog returns. While a debugger is attached, an extra Save button writes the message
 * text to a chosen .txt file.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Garrano.Resources.Resources;

namespace Garrano.Common.UI
{
    public partial class Wnd_ViMessageBox : Window
    {
        /// <summary>
        /// Sets or gets the recent button result.
        /// </summary>
        public bool BoolResult { get; set; }

        /// <summary>
        /// Sets or gets the recent button result.
        /// </summary>
        public string Result { get; set; } = string.Empty;

        /// <summary>
        /// The captions are kept so the click handlers can report which button was pressed.
        /// </summary>
        private string _NegativeButtonContent;

        private string _PositiveButtonContent;

        /// <summary>  
        /// Create Garrano messagebox based on input options.  
        /// </summary>  
        public Wnd_ViMessageBox(string title, string message, BitmapImage icon, string negativeButtonContent, string positiveButtonContent, string orientation, string backgroundColor = "#FFFFFFFF")
        {
            // Set the background color  
            Color color = (Color)ColorConverter.ConvertFromString(backgroundColor);
            // ColorConverter throws for a string it cannot parse, so the window is not created
            // with an invalid color. The default is opaque white.
            Background = new SolidColorBrush(color);
            _NegativeButtonContent = negativeButtonContent;
            _PositiveButtonContent = positiveButtonContent;
            Result = string.Empty;
            InitializeComponent();
            // The Save button is available only during debugging. Hidden keeps its layout space,
            // unlike Collapsed.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                Btn_Save.Visibility = Visibility.Visible;
            }
            else
            {
                Btn_Save.Visibility = Visibility.Hidden;
            }


            // This is the fallback title, used only when the title argument is null.
            this.Title = "Garrano";

            //Chech Reading Direction
            //Reading direction for Title seems to be taken cared of in XAML.
            if (orientation == "RTL")
            {
                // RTL only right-aligns the text. FlowDirection stays LeftToRight in both
                // branches.
                tbxMessage.FlowDirection = FlowDirection.LeftToRight;
                tbxMessage.TextAlignment = System.Windows.TextAlignment.Right;
                tbxMessage.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            }
            else
            {
                tbxMessage.FlowDirection = FlowDirection.LeftToRight;
                tbxMessage.TextAlignment = System.Windows.TextAlignment.Left;
                tbxMessage.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            }

            tbxMessage.Text = message;
            if (title != null)
                this.Title = title;
            // Without a supplied icon, the window uses the small icon from the shared resources.
            if (icon != null)
                this.Icon = icon;
            else
                this.Icon = Garrano.Resources.Resources.Cls_Resoueces_Util.GetGarranoSmallIcon();

            var minWidth = 75;
            Btn_Negative.MinWidth = minWidth;
            Btn_Positive.MinWidth = minWidth;

            // The separator starts hidden and becomes visible when at least one button has a
            // caption.
            Sep_Separator.Visibility = Visibility.Hidden;

            if (negativeButtonContent != null)
            {
                Sep_Separator.Visibility = System.Windows.Visibility.Visible;
                Btn_Negative.Content = negativeButtonContent;
            }
            else
                Btn_Negative.Visibility = Visibility.Hidden;

            if (positiveButtonContent != null)
            {
                Sep_Separator.Visibility = System.Windows.Visibility.Visible;
                Btn_Positive.Content = positiveButtonContent;
            }
            else
                Btn_Positive.Visibility = Visibility.Hidden;

            // It will set 2 buttons the same width  
            double width = Math.Max(Btn_Negative.Width, Btn_Positive.Width);
            width = Math.Max(width, minWidth);

            Btn_Negative.Width = width;
            Btn_Positive.Width = width;
        }

        private void Btn_Negative_Click(object sender, RoutedEventArgs e)
        {
            // A null caption is reported as an empty string rather than null.
            this.Result = this._NegativeButtonContent ?? string.Empty;
            this.BoolResult = false;
            this.Close();
        }

        private void Btn_Positive_Click(object sender, RoutedEventArgs e)
        {
            this.Result = this._PositiveButtonContent ?? string.Empty;
            this.BoolResult = true;
            this.Close();
        }

        private void Btn_Save_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "TXT files|*.txt";
            saveFileDialog1.Title = "Save a TXT File";
            saveFileDialog1.ShowDialog();
            // FileName stays empty when the dialog is cancelled, so nothing is written.
            if (saveFileDialog1.FileName != "")
            {
                System.IO.File.WriteAllText(saveFileDialog1.FileName, tbxMessage.Text);
            }
        }
    }
}
