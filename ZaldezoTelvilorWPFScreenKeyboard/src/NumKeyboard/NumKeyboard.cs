/*
 * Turns any WPF control into a field with a pop-up numeric keypad: setting the attached
 * KeyboardShow property to true hooks the control's focus events, and focus opens one shared
 * borderless keypad window just below the field while losing focus closes it. All state is static,
 * so only one keypad window and one highlighted field exist at a time. OpenScreenKeyboard saves
 * the field's look, applies the Control* highlight and creates the window from the field's
 * Keyboard* properties. ExitScreenKeyboard puts the saved look back and closes the window, so it
 * relies on an earlier OpenScreenKeyboard call having saved that look.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zaldezo.Telvilor.WPF.ScreenKeyboard.NumKeyboard
{
    public partial class NumKeyboard : Window
    {
        /// <summary>
        /// Size of every keypad window; the constructor applies it and SetScreenKeyboardPosition
        /// uses the same width to keep the window on screen.
        /// </summary>
        private static double NumKeyboardWidth { get; set; } = 255;
        private static double NumKeyboardHeight { get; set; } = 255;
        /// <summary>
        /// The single keypad window; null means none is open. OpenScreenKeyboard creates it and
        /// ExitScreenKeyboard closes it and sets it back to null.
        /// </summary>
        private static Window ScreenKeyboardWindow;
        /// <summary>
        /// The original look of the highlighted field. Only one set is kept, so it belongs to the
        /// field that opened the keypad window and ExitScreenKeyboard puts it back on the field
        /// that loses focus.
        /// </summary>
        private static Brush PreviousTextBoxBackground;
        private static Brush PreviousTextBoxBorderBrush;
        private static Thickness PreviousTextBoxBorderThickness;
        /// <summary>
        /// The field most recently passed to OpenScreenKeyboard, used to place the window and to
        /// tell a new field from the same one. ExitScreenKeyboard does not clear it.
        /// </summary>
        private static Control CurrentControl;

        /// <summary>
        /// Runs once, before the first instance is made or any static member is used, so
        /// SetCommandbinding runs before any keypad window exists.
        /// </summary>
        static NumKeyboard()
        {
            SetCommandbinding();
        }

        /// <summary>
        /// Takes its size from the shared static width and height, and sets DefaultStyleKey so the
        /// style keyed by this type is used.
        /// </summary>
        public NumKeyboard()
        {
            Width = NumKeyboardWidth;
            Height = NumKeyboardHeight;

            //設定轉址
            this.DefaultStyleKey = typeof(NumKeyboard);
        }

        ~NumKeyboard()
        {
            GC.Collect();
        }

        /// <summary>
        /// Puts the keypad under the current field and shows it; CurrentControl and
        /// ScreenKeyboardWindow must both be set first.
        /// </summary>
        private static void SetScreenKeyboardPosition()
        {
            // In the field's own coordinates, 3 units below its bottom-left corner.
            Point point = new Point(0, CurrentControl.ActualHeight + 3);
            // PointToScreen gives device pixels; Left and Top are in device-independent units.
            Point location = PresentationSource.FromVisual(CurrentControl).CompositionTarget.TransformFromDevice.Transform(CurrentControl.PointToScreen(point));

            //設定隨游標位置跳出(含螢幕邊界設定)
            if (NumKeyboardWidth + location.X > SystemParameters.VirtualScreenWidth)
            {
                // How far the keypad would pass the right edge. For example, with a screen width
                // of 1920, X 1800 and width 255: 2055 - 1920 = 135, so Left becomes 1665 and the
                // right edge lands on 1920.
                double width = NumKeyboardWidth + location.X - SystemParameters.VirtualScreenWidth;
                ScreenKeyboardWindow.Left = location.X - width;
            }
            else if (location.X <= 1)
                ScreenKeyboardWindow.Left = 1;
            else
                ScreenKeyboardWindow.Left = location.X;

            // Top is used as computed, with no adjustment.
            ScreenKeyboardWindow.Top = location.Y;
            ScreenKeyboardWindow.Show();
        }

        /// <summary>
        /// Highlights the field and opens the keypad if no keypad window is open yet. The field's
        /// look is saved before the highlight is applied, only while no keypad window is open and
        /// only for a field other than the last one, so a second call on the same field (a click
        /// after Enter closed the keypad but left it focused) keeps the original look to restore.
        /// </summary>
        public static void OpenScreenKeyboard(object sender)
        {
            // The sender must be a Control; any other object gives null here and the member access
            // below throws.
            Control control = sender as Control;

            if (ScreenKeyboardWindow == null && control != CurrentControl)
            {
                PreviousTextBoxBackground = control.Background;
                PreviousTextBoxBorderBrush = control.BorderBrush;
                PreviousTextBoxBorderThickness = control.BorderThickness;
            }

            // The highlight comes from the field's own Control* attached values, by default white,
            // black and 1.
            control.Background = GetControlBackground(control);
            control.BorderBrush = GetControlBorderBrush(control);
            control.BorderThickness = GetControlBorderThickness(control);

            // Set only after the look is saved, so the comparison above still sees the previous
            // field.
            CurrentControl = control;
            if (ScreenKeyboardWindow == null)
            {
                // The window's look comes from the Keyboard* values of the field that opens it;
                // later fields do not restyle it while it stays open.
                ScreenKeyboardWindow = new NumKeyboard();
                ScreenKeyboardWindow.AllowsTransparency = true;
                ScreenKeyboardWindow.WindowStyle = WindowStyle.None;
                ScreenKeyboardWindow.WindowState = WindowState.Normal;
                ScreenKeyboardWindow.ResizeMode = ResizeMode.NoResize;
                ScreenKeyboardWindow.ShowInTaskbar = false;
                ScreenKeyboardWindow.Topmost = true;
                ScreenKeyboardWindow.Background = GetKeyboardBackground(control);
                ScreenKeyboardWindow.BorderBrush = GetKeyboardBorderBrush(control);
                ScreenKeyboardWindow.BorderThickness = GetKeyboardBorderThickness(control);
                // Pressing the left button anywhere on the keypad drags the window.
                ScreenKeyboardWindow.MouseLeftButtonDown += (obj, ex) =>
                {
                    ScreenKeyboardWindow.DragMove();
                };
                // Positioning happens only when a window is created, so later calls on an open
                // keypad do not move it.
                SetScreenKeyboardPosition();
            }

        }

        /// <summary>
        /// Restores the saved look on the given field, which may not be the one it was saved from.
        /// It closes and clears the window so the next OpenScreenKeyboard builds a new one.
        /// </summary>
        public static void ExitScreenKeyboard(object sender)
        {
            Control control = sender as Control;
            control.Background = PreviousTextBoxBackground;
            control.BorderBrush = PreviousTextBoxBorderBrush;
            control.BorderThickness = PreviousTextBoxBorderThickness;
            if (ScreenKeyboardWindow != null)
            {
                ScreenKeyboardWindow.Close();
                ScreenKeyboardWindow = null;
            }
        }

        #region 屬性事件處里

        #region 依附屬性
        /// <summary>
        /// Attached bool, false by default; every change goes through KeyboardShowPropertyChanged.
        /// </summary>
        static readonly DependencyProperty KeyboardShowProperty = DependencyProperty.RegisterAttached(
            "KeyboardShow",
            typeof(bool),
            typeof(NumKeyboard),
            new UIPropertyMetadata(false, KeyboardShowPropertyChanged)
            );
        public static bool GetKeyboardShow(DependencyObject obj)
        {
            return (bool)obj.GetValue(KeyboardShowProperty);
        }
        public static void SetKeyboardShow(DependencyObject obj, bool value)
        {
            obj.SetValue(KeyboardShowProperty, value);
        }

        /// <summary>
        /// Setting KeyboardShow to true hooks focus handling onto the element, and false removes
        /// it. Elements that are not a Control are ignored.
        /// </summary>
        private static void KeyboardShowPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, so ToString gives "True" or "False" and Parse turns it
            // back into the bool.
            if (bool.Parse(e.NewValue.ToString()))
            {
                Control element = sender as Control;
                if (element != null)
                {
                    element.GotFocus += OnGotFocus;
                    element.LostFocus += OnLostFocus;
                }
            }
            else
            {
                // Removal accepts any FrameworkElement; removing a handler that was never added
                // has no effect.
                FrameworkElement element = sender as FrameworkElement;
                if (element != null)
                {
                    element.GotFocus -= OnGotFocus;
                    element.LostFocus -= OnLostFocus;
                }
            }
        }

        /// <summary>
        /// A TextBox gets its caret moved to the end of the text before the keypad opens.
        /// </summary>
        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            if(sender is TextBox)
            {
                TextBox textBox = sender as TextBox;
                textBox.SelectionStart = textBox.Text.Length;
            }
            // The mouse handler is added on each focus gain and removed on each loss, so the two
            // calls stay paired.
            OpenScreenKeyboard(sender);
            (sender as Control).PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
        }

        /// <summary>
        /// A click on a field that already has focus raises no GotFocus, so this preview handler
        /// opens the keypad again.
        /// </summary>
        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenScreenKeyboard(sender);
        }

        /// <summary>
        /// Undoes both steps of OnGotFocus: restores the look, closes the keypad and removes the
        /// click handler.
        /// </summary>
        private static void OnLostFocus(object sender, RoutedEventArgs e)
        {
            ExitScreenKeyboard(sender);
            (sender as Control).PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
        }

        /// <summary>
        /// Moves and shows the keypad under CurrentControl again; both statics must be set.
        /// </summary>
        private static void OnLayoutUpdated(object sender, RoutedEventArgs e)
        {
           SetScreenKeyboardPosition();
        }
        #endregion

        #region 自訂依附屬性

        /// <summary>
        /// 鍵盤顏色
        /// </summary>
        static readonly DependencyProperty KeyboardBackgroundProperty = DependencyProperty.RegisterAttached(
            "KeyboardBackground",
            typeof(Brush),
            typeof(NumKeyboard),
            new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(239, 239, 239)))
            );

        /// <summary>
        /// Reads the value from the field. OpenScreenKeyboard only asks when it creates the window,
        /// and the default is a light grey brush.
        /// </summary>
        public static Brush GetKeyboardBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(KeyboardBackgroundProperty);
        }

        public static void SetKeyboardBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(KeyboardBackgroundProperty, value);
        }

        /// <summary>
        /// 鍵盤邊框顏色
        /// </summary>
        static readonly DependencyProperty KeyboardBorderBrushProperty = DependencyProperty.RegisterAttached(
            "KeyboardBorderBrush",
            typeof(Brush),
            typeof(NumKeyboard),
            new UIPropertyMetadata(Brushes.Black));

        /// <summary>
        /// Read from the field when the keypad window is created; black by default.
        /// </summary>
        public static Brush GetKeyboardBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(KeyboardBorderBrushProperty);
        }

        public static void SetKeyboardBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(KeyboardBorderBrushProperty, value);
        }

        /// <summary>
        /// 鍵盤邊框厚度
        /// </summary>
        static readonly DependencyProperty KeyboardBorderThicknessProperty = DependencyProperty.RegisterAttached(
            "KeyboardBorderThickness",
            typeof(Thickness),
            typeof(NumKeyboard),
            new UIPropertyMetadata(new Thickness(1)
            ));

        /// <summary>
        /// Read from the field when the keypad window is created; 1 on every side by default.
        /// </summary>
        public static Thickness GetKeyboardBorderThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(KeyboardBorderThicknessProperty);
        }

        public static void SetKeyboardBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(KeyboardBorderThicknessProperty, value);
        }

        /// <summary>
        /// 螢幕顏色
        /// </summary>
        static readonly DependencyProperty ControlBackgroundProperty = DependencyProperty.RegisterAttached(
            "ControlBackground",
            typeof(Brush),
            typeof(NumKeyboard),
            new UIPropertyMetadata(Brushes.White)
            );

        /// <summary>
        /// Read from the field on every OpenScreenKeyboard call and applied as its highlight
        /// background.
        /// </summary>
        public static Brush GetControlBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ControlBackgroundProperty);
        }

        public static void SetControlBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ControlBackgroundProperty, value);
        }

        /// <summary>
        /// 螢幕邊框顏色
        /// </summary>
        static readonly DependencyProperty ControlBorderBrushProperty = DependencyProperty.RegisterAttached(
            "ControlBorderBrush",
            typeof(Brush),
            typeof(NumKeyboard),
            new UIPropertyMetadata(Brushes.Black)
            );

        /// <summary>
        /// Read on every OpenScreenKeyboard call and applied as the field's highlight border
        /// colour.
        /// </summary>
        public static Brush GetControlBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ControlBorderBrushProperty);
        }

        public static void SetControlBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ControlBorderBrushProperty, value);
        }

        /// <summary>
        /// 螢幕邊框厚度
        /// </summary>
        static readonly DependencyProperty ControlBorderThicknessProperty = DependencyProperty.RegisterAttached(
            "ControlBorderThickness",
            typeof(Thickness),
            typeof(NumKeyboard),
            new UIPropertyMetadata(new Thickness(1))
            );

        /// <summary>
        /// Read on every OpenScreenKeyboard call; the field's own thickness is saved first and
        /// restored on exit.
        /// </summary>
        public static Thickness GetControlBorderThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(ControlBorderThicknessProperty);
        }

        public static void SetControlBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ControlBorderThicknessProperty, value);
        }
        #endregion

        #endregion
    }
}
