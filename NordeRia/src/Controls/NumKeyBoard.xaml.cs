/*
 * Shows an on-screen numeric keypad window that edits the text of one target control, a TextBox or
 * a ComboBox, chosen by the constructor's type test. One Click handler on the layout root catches
 * every button click by its original source and maps the button Name to backspace, clear, confirm
 * or append-its-caption. On load the window binds to itself and places itself next to the target
 * in screen coordinates, below it by default or to its right when position is "R". Losing
 * activation closes the window, so clicking elsewhere dismisses it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NordeRia.Controls
{
    public partial class NumKeyBoard : NewWindow
    {
        public decimal cnum = 0;

        /// <summary>
        /// Passing null for position keeps the field's default "B" instead of storing null. If
        /// input is neither a TextBox nor a ComboBox, both input and combo stay null.
        /// </summary>
        public NumKeyBoard(Control input, string position = "B")
        {
            if (position != null)
            {
                this.position = position;
            }
            InitializeComponent();
            // Subscribing to Deactivated makes the keypad close as soon as another window takes
            // focus.
            this.Deactivated += new EventHandler(NumKeyBoard_Deactivated);
            if (input is TextBox)
            {
                this.input = (TextBox)input;
            }
            else if (input is ComboBox)
            {
                this.combo = (ComboBox)input;
            }
        }

        void NumKeyBoard_Deactivated(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Left-button presses that reach the window itself let the user drag the keypad around
            // the screen.
            this.DragMove();
        }

        /// <summary>
        /// Relies on button clicks bubbling up to the layout root; e.OriginalSource is the clicked
        /// element, and anything that is not a Button is ignored. The TextBox target is used when
        /// set, otherwise the ComboBox target is edited with the same key rules.
        /// </summary>
        private void LayoutRoot_Click(object sender, RoutedEventArgs e)
        {
            Button btn = e.OriginalSource as Button;
            if (input != null)
            {
                if (btn != null)
                {
                    string name = btn.Name;
                    // Content is read before the key is known, so every button, command keys
                    // included, needs non-null Content.
                    string val = btn.Content.ToString();

                    if (name == "keyBackspace")
                    {
                        if (!String.IsNullOrEmpty(input.Text))
                        {
                            // Drops the last character, e.g. "12.5" becomes "12.", and a single
                            // character leaves an empty string.
                            if (input.Text.Length > 1)
                            {
                                input.Text = input.Text.Substring(0, input.Text.Length - 1);
                            }
                            else
                            {
                                input.Text = string.Empty;
                            }
                        }
                    }
                    else if (name == "keyclear")
                    {
                        input.Clear();
                    }
                    else if (name == "keyOk")
                    {
                        // OK reuses the deactivation handler, which only closes the window; the
                        // typed text is already in the target.
                        NumKeyBoard_Deactivated(null, null);
                    }
                    else
                    {
                        // Any other button name appends its caption, so digit and decimal-point
                        // keys need no handling of their own.
                        input.Text += val;
                    }

                }
            }
            else
            {
                if (btn != null)
                {
                    string name = btn.Name;
                    string val = btn.Content.ToString();

                    if (name == "keyBackspace")
                    {
                        if (!String.IsNullOrEmpty(combo.Text))
                        {
                            if (combo.Text.Length > 1)
                            {
                                combo.Text = combo.Text.Substring(0, combo.Text.Length - 1);
                            }
                            else
                            {
                                combo.Text = string.Empty;
                            }
                        }
                    }
                    else if (name == "keyclear")
                    {
                        // Empties the combo's text while leaving its Items untouched.
                        combo.Text = "";
                    }
                    else if (name == "keyOk")
                    {
                        NumKeyBoard_Deactivated(null, null);
                    }
                    else
                    {
                        combo.Text += val;
                    }

                }
            }
        }


        private TextBox m_input;
        /// <summary>
        /// Each setter raises NotifyPropertyChanged so bindings that resolve against this window
        /// see the new value.
        /// </summary>
        public virtual TextBox input
        {
            get { return this.m_input; }
            set
            {
                m_input = value;
                NotifyPropertyChanged("input");
            }
        }
        private ComboBox m_combo;
        public virtual ComboBox combo
        {
            get { return this.m_combo; }
            set
            {
                m_combo = value;
                NotifyPropertyChanged("combo");
            }
        }
        private string m_title;
        public virtual string title
        {
            get { return this.m_title; }
            set
            {
                m_title = value;
                NotifyPropertyChanged("title");
            }
        }
        private string m_Tips;
        public virtual string Tips
        {
            get { return this.m_Tips; }
            set
            {
                m_Tips = value;
                NotifyPropertyChanged("Tips");
            }
        }

        /// <summary>
        /// "R" places the keypad to the right of the target; any other value places it below.
        /// </summary>
        public string position = "B";

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
            // Placement runs on Loaded because the "R" case needs the window's ActualHeight, which
            // is known only after layout.
            this.AjustPoint();
        }

        private void AjustPoint()
        {
            Point p;
            double w, h;

            if (input != null)
            {
                // The target's top-left corner in screen coordinates is the anchor for both
                // placements.
                p = input.PointToScreen(new Point(0, 0));
                w = input.ActualWidth;
                h = input.ActualHeight;
            }
            else
            {
                p = combo.PointToScreen(new Point(0, 0));
                w = combo.ActualWidth;
                h = combo.ActualHeight;
            }


            if (position == "R")
            {
                // Bottom edges line up: a target at (100, 400) sized 80x30 with a 250-high keypad
                // gives (180, 180).
                p = new Point(p.X + w, p.Y - this.ActualHeight + h);
            }
            else
            {
                // Same left edge, top at the target's bottom, e.g. (100, 430) for the target
                // above.
                p = new Point(p.X, p.Y + h);
            }

            this.Left = p.X;
            this.Top = p.Y;
            p = this.PointToScreen(p);
        }
    }
}
