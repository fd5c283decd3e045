/*
 * A popup on-screen keyboard window that attaches to one TextBox or ComboBox and edits that
 * control's text from its own button clicks. The constructor records the target control and which
 * side of it to open on. The Loaded handler switches to number mode and places the window beside
 * the control. One shared click handler routes each key by its button Name. The window closes when
 * it loses activation, and BtnKeyBoardConverter picks each key's caption for the current mode from
 * a semicolon-separated list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Input.Test;

namespace NordeRia.Controls
{
    public partial class PCKeyBoard : NewWindow
    {
        /// <summary>
        /// The constructor sets at most one of m_input and m_combo; the click and positioning code
        /// use m_input when it is set and fall back to m_combo otherwise.
        /// </summary>
        private TextBox m_input;
        private ComboBox m_combo;
        /// <summary>
        /// Holds an EnumHelper.EnumKeyBoardType value cast to int, so it can be compared against
        /// those casts and passed to BtnKeyBoardConverter.
        /// </summary>
        private int m_mode;
        private string m_title;
        private string m_Tips;
        public decimal cnum;
        /// <summary>
        /// Each setter raises a change notification under the property's own name, so bindings
        /// against this window (its DataContext is itself) refresh.
        /// </summary>
        public virtual TextBox input
        {
            get
            {
                return m_input;
            }

            set
            {

                m_input = value;
                NotifyPropertyChanged("input");
            }
        }

        public virtual ComboBox combo
        {
            get
            {
                return m_combo;
            }

            set
            {

                m_combo = value;
                NotifyPropertyChanged("combo");
            }
        }

        /// <summary>
        /// Changing mode notifies bindings, which lets key captions converted by
        /// BtnKeyBoardConverter switch between number, lower-case and upper-case layouts.
        /// </summary>
        public virtual int mode
        {
            get
            {
                return m_mode;
            }

            set
            {

                m_mode = value;
                NotifyPropertyChanged("mode");
            }
        }


        public virtual string title
        {
            get
            {
                return m_title;
            }

            set
            {
                m_title = value;
                NotifyPropertyChanged("title");
            }
        }

        public virtual string Tips
        {
            get
            {
                return m_Tips;
            }

            set
            {
                m_Tips = value;
                NotifyPropertyChanged("Tips");
            }
        }

        /// <summary>
        /// Any value other than "R", including "B", places the window below the control.
        /// </summary>
        public string position = "B";//弹出框位置，默认是以控件的B。 R是位置在控件的右边展示

        /// <summary>
        /// A null position keeps the default "B"; a control that is neither a TextBox nor a
        /// ComboBox leaves both targets null.
        /// </summary>
        public PCKeyBoard(Control input, string position = "B")
        {
            if (position != null)
                this.position = position;
            this.InitializeComponent();
            // Closing on deactivation dismisses the keyboard as soon as the user clicks into
            // another window.
            this.Deactivated += PCKeyBoard_Deactivated;
            if (input is TextBox)
                this.input = (TextBox)input;
            else if (input is ComboBox)
                this.combo = (ComboBox)input;
        }

        void PCKeyBoard_Deactivated(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Lets the user drag the borderless popup by pressing the left button on any area that
        /// does not handle the press itself.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Begin dragging the window
            this.DragMove();
        }

        /// <summary>
        /// One handler for clicks bubbling up from every key; clicks whose original source is not a
        /// Button are ignored, and the button's Name, not its caption, selects the action.
        /// </summary>
        private void LayoutRoot_Click(object sender, RoutedEventArgs e)
        {
            Button button = e.OriginalSource as Button;
            if (input != null)
            {
                if (button != null)
                {
                    string name = button.Name;
                    string content = button.Content.ToString();
                    switch (name)
                    {
                        // Removes one trailing character, for example "abc" becomes "ab"; a
                        // one-character or empty text becomes empty.
                        case "keybackspace":
                            if (!string.IsNullOrEmpty(input.Text) && input.Text.Length > 1)
                                input.Text = input.Text.Substring(0, input.Text.Length - 1);
                            else
                                input.Text = string.Empty;
                            break;
                        case "keyclear":
                            input.Clear();
                            break;
                        case "keyOk":
                            // The close handler is called directly with null arguments because it
                            // ignores both.
                            PCKeyBoard_Deactivated(null, null);
                            break;
                        case "keyenter":
                            // Sends a Return key press to the target control so its own Enter
                            // handling runs, then closes the keyboard.
                            SendKeys.Send(input, Key.Return, ModifierKeys.None);
                            PCKeyBoard_Deactivated(null, null);
                            break;
                        case "keyblank":
                            input.Text += " ";
                            break;
                        // Toggles between Number and Letter; from UpLetter it goes to Number.
                        case "keytrans":
                            if (this.mode == (int)EnumHelper.EnumKeyBoardType.Number)
                                this.mode = (int)EnumHelper.EnumKeyBoardType.Letter;
                            else
                                this.mode = (int)EnumHelper.EnumKeyBoardType.Number;
                            break;
                        // In Letter or UpLetter mode this key flips the letter case; in Number
                        // mode it types its caption like an ordinary key.
                        case "keylet":
                            if (this.mode == (int)EnumHelper.EnumKeyBoardType.Letter)
                                this.mode = (int)EnumHelper.EnumKeyBoardType.UpLetter;
                            else
                            {
                                if (this.mode == (int)EnumHelper.EnumKeyBoardType.UpLetter)
                                    this.mode = (int)EnumHelper.EnumKeyBoardType.Letter;
                                else
                                    input.Text += content;
                            }
                            break;
                        default:
                            // Ordinary keys append their displayed Content, so the caption chosen
                            // by the converter is exactly what gets typed.
                            input.Text += content;
                            break;
                    }
                }
            }
            else
            {
                if (button != null)
                {
                    string name = button.Name;
                    string content = button.Content.ToString();
                    // Same key handling as the TextBox branch, applied to the ComboBox text;
                    // clearing assigns an empty string.
                    switch (name)
                    {
                        case "keybackspace":
                            if (!string.IsNullOrEmpty(combo.Text) && combo.Text.Length > 1)
                                combo.Text = combo.Text.Substring(0, combo.Text.Length - 1);
                            else
                                combo.Text = string.Empty;
                            break;
                        case "keyclear":
                            combo.Text = "";
                            break;
                        case "keyOk":
                            PCKeyBoard_Deactivated(null, null);
                            break;
                        case "keyenter":
                            SendKeys.Send(combo, Key.Return, ModifierKeys.None);
                            PCKeyBoard_Deactivated(null, null);
                            break;
                        case "keyblank":
                            combo.Text += " ";
                            break;
                        case "keytrans":
                            if (this.mode == (int)EnumHelper.EnumKeyBoardType.Number)
                                this.mode = (int)EnumHelper.EnumKeyBoardType.Letter;
                            else
                                this.mode = (int)EnumHelper.EnumKeyBoardType.Number;
                            break;
                        case "keylet":
                            if (this.mode == (int)EnumHelper.EnumKeyBoardType.Letter)
                                this.mode = (int)EnumHelper.EnumKeyBoardType.UpLetter;
                            else
                            {
                                if (this.mode == (int)EnumHelper.EnumKeyBoardType.UpLetter)
                                    this.mode = (int)EnumHelper.EnumKeyBoardType.Letter;
                                else
                                    combo.Text += content;
                            }
                            break;
                        default:
                            combo.Text += content;
                            break;
                    }
                }
            }
        }

        private void UserControl_Loaded(object Sender, RoutedEventArgs e)
        {
            // Binding to itself lets the XAML bind to mode, title and Tips; number mode is the
            // starting layout, and positioning waits for Loaded because ActualHeight is only known
            // after layout.
            this.DataContext = this;
            this.mode = (int)EnumHelper.EnumKeyBoardType.Number;
            AjustPoint();
        }

        /// <summary>
        /// 根据输入控件的位置调整弹出框位置
        /// </summary>
        private void AjustPoint()
        {
            Point p;
            double width;
            double height;
            // Uses the top-left corner of the target control in screen coordinates and its
            // rendered size.
            if (input != null)
            {
                p = input.PointToScreen(new Point(0, 0));
                width = input.ActualWidth;
                height = input.ActualHeight;
            }
            else
            {
                p = combo.PointToScreen(new Point(0, 0));
                width = combo.ActualWidth;
                height = combo.ActualHeight;
            }
            Point location;

            // For a control at (100,200), 80 wide and 30 high, with a 250-high popup: "R" gives
            // (180,-20), aligning the popup's bottom with the control's bottom at its right edge;
            // otherwise (100,230), just under the control.
            if (this.position == "R")
            {
                location = new Point(p.X + width, p.Y - this.ActualHeight + height);

            }
            else
            {
                location = new Point(p.X, p.Y + height);
            }
            this.Left = location.X;
            this.Top = location.Y;
            location = this.PointToScreen(location);
        }
    }
    /// <summary>
    /// Picks a key caption for the current keyboard mode from the binding's ConverterParameter.
    /// </summary>
    public class BtnKeyBoardConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string label = string.Empty;
            // The bound value must be a boxed int holding an EnumKeyBoardType value.
            int mode = (int)value;
            // For parameter "1;a;A" and mode Letter the result is "a"; empty entries are dropped,
            // so ";;" does not take a slot, and any unmatched mode yields an empty string.
            string[] labels = parameter.ToString().Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            switch (mode)
            {
                case (int)EnumHelper.EnumKeyBoardType.Number:
                    label = labels[0];
                    break;
                case (int)EnumHelper.EnumKeyBoardType.Letter:
                    label = labels[1];
                    break;
                case (int)EnumHelper.EnumKeyBoardType.UpLetter:
                    label = labels[2];
                    break;
            }
            return label;
        }

        /// <summary>
        /// Captions are display-only, so the binding is one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
