/*
 * Base window for the application's windows, which notify property changes and act as their own
 * binding source. After Loaded, the window sets its icon and looks up a child named TopPanel.
 * Pressing the left mouse button inside that panel drags the window. A routed command handler
 * reads the command parameter. It either invokes a method by that name or opens an on-screen
 * keyboard for a named child control. The suffix of the parameter picks the keyboard type and its
 * mode letter.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NordeRia.Service;

namespace NordeRia.Controls
{
    public class NewWindow: Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed. Otherwise it passes the given name through
        /// unchanged, so it must match the bound property exactly.
        /// </summary>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

        }

        public NewWindow()
        {
            this.Loaded += NewWindow_Loaded;
        }

        FrameworkElement topPanel = null;
        protected void NewWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
            // Stays null when no child named TopPanel exists, which turns off dragging in
            // OnMouseLeftButtonDown.
            topPanel = this.GetChildByName<FrameworkElement>("TopPanel");
            Icon = BitmapFrame.Create(new Uri(Constants.DorreliaIconPath, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Hides Window.Close from subclasses. Any exception thrown while closing is caught here
        /// and never reaches the caller.
        /// </summary>
        protected void Close()
        {
            try
            {
                base.Close();
            }
            catch (Exception ex)
            {
            }
        }
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (topPanel != null)
            {
                Point ps = e.GetPosition(topPanel);
                // The bounds check is relative to the panel, so a press anywhere outside its
                // rectangle leaves the window in place.
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && ps.X >= 0 && ps.X < topPanel.ActualWidth && ps.Y >= 0 && ps.Y < topPanel.ActualHeight)
                {
                        DragMove();
                }
            }

        }

        /// <summary>
        /// The parameter is only read after ShortCut_CanExecute has enabled the command, which
        /// requires it to be non-null and non-empty. Suffixes are matched case-insensitively, but
        /// Substring cuts the original string. For example "txtQtyp" opens PCKeyBoard with "B" on
        /// "txtQty", and "txtQtyNR" opens NumKeyBoard with "R" on "txtQty".
        /// </summary>
        protected void ShortCut_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            string cmd = e.Parameter.ToString();

            // A parameter that starts with "shortcut" is passed whole, as the method name, to
            // Reflection.InvokeMethodByName on this window.
            if (cmd.ToLower().StartsWith("shortcut"))
            {
                NordeRia.Utils.Reflection.InvokeMethodByName(this, cmd);
            }
            else if (cmd.ToLower().EndsWith("p"))
            {
                string controlName = cmd.Substring(0, cmd.Length - 1);
                System.Windows.Controls.Control control = this.GetChildByName<System.Windows.Controls.Control>(controlName);
                if (control != null)
                {
                    PCKeyBoard keyboard = new PCKeyBoard(control, "B");
                    keyboard.Show();
                }
            }
            else if (cmd.ToLower().EndsWith("pr"))
            {
                string controlName = cmd.Substring(0, cmd.Length - 2);
                System.Windows.Controls.Control control = this.GetChildByName<System.Windows.Controls.Control>(controlName);
                if (control != null)
                {
                    PCKeyBoard keyboard = new PCKeyBoard(control, "R");
                    keyboard.Show();
                }
            }
            else if (cmd.ToLower().EndsWith("n"))
            {
                string controlName = cmd.Substring(0, cmd.Length - 1);
                System.Windows.Controls.Control control = this.GetChildByName<System.Windows.Controls.Control>(controlName);
                if (control != null)
                {
                    NumKeyBoard nkeyboard = new NumKeyBoard(control, "B");
                    nkeyboard.Show();
                }

            }
            else if (cmd.ToLower().EndsWith("nr"))
            {
                string controlName = cmd.Substring(0, cmd.Length - 2);
                System.Windows.Controls.Control control = this.GetChildByName<System.Windows.Controls.Control>(controlName);
                if (control != null)
                {
                    NumKeyBoard nkeyboard = new NumKeyBoard(control, "R");
                    nkeyboard.Show();
                }
            }
        }
        /// <summary>
        /// CanExecute is never set to false here; an empty or null parameter keeps the default of
        /// false.
        /// </summary>
        protected void ShortCut_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter != null && !string.IsNullOrEmpty(e.Parameter.ToString()))
            {
                e.CanExecute = true;
            }
        }

    }
}
