// Stand-in for the test library's System.Windows.Input.Test.SendKeys: raises a key press on a WPF element.
namespace System.Windows.Input.Test
{
    /// <summary>
    /// Sends one key to an element as WPF's own input would: PreviewKeyDown, KeyDown, PreviewKeyUp
    /// and KeyUp, each raised on the element with the primary keyboard and the element's
    /// presentation source.
    /// </summary>
    public static class SendKeys
    {
        /// <summary>
        /// Presses and releases <paramref name="key"/> on <paramref name="element"/>. A key marked
        /// handled in the preview event is still raised as KeyDown/KeyUp, with Handled set, as WPF
        /// does. The modifier keys are not pressed: the keyboard device's state cannot be set from
        /// here, so handlers that read Keyboard.Modifiers see the real keys. An element that is not
        /// shown (it has no presentation source) gets nothing.
        /// </summary>
        public static void Send(UIElement element, Key key, ModifierKeys modifiers)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            PresentationSource source = PresentationSource.FromVisual(element);
            if (source == null)
            {
                return;
            }
            Raise(element, source, key, Keyboard.PreviewKeyDownEvent, Keyboard.KeyDownEvent);
            Raise(element, source, key, Keyboard.PreviewKeyUpEvent, Keyboard.KeyUpEvent);
        }

        private static void Raise(UIElement element, PresentationSource source, Key key, RoutedEvent preview, RoutedEvent main)
        {
            KeyEventArgs args = new KeyEventArgs(Keyboard.PrimaryDevice, source, Environment.TickCount, key);
            args.RoutedEvent = preview;
            element.RaiseEvent(args);
            args.RoutedEvent = main;
            element.RaiseEvent(args);
        }
    }
}
