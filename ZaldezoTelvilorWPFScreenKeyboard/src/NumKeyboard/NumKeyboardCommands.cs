/*
 * Defines the keypad's routed commands and turns each press into an edit of the current field's
 * text. Every command is registered as a class binding on NumKeyboard, so a command raised inside
 * a keypad window is handled by RunCommand when its route passes through that window. RunCommand
 * reads the whole text through ScreenText, changes it and writes it back. Enter and Exit instead
 * act on ScreenKeyboardWindow and CurrentControl, which OpenScreenKeyboard sets before any window
 * exists. SetCommandbinding runs once from the static constructor, so every binding is in place
 * before the first window is built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zaldezo.Telvilor.WPF.ScreenKeyboard.NumKeyboard
{
    public partial class NumKeyboard : Window
    {
        /// <summary>
        /// Enter, Exit, Clear, Equal and Backspace end or edit input instead of appending a
        /// character. These are plain static instances with no name or gesture, and RunCommand
        /// tells them apart only by reference, so each field must keep the same instance that was
        /// bound at startup.
        /// </summary>
        public static RoutedUICommand CmdEnter = new RoutedUICommand();
        public static RoutedUICommand CmdExit = new RoutedUICommand();
        public static RoutedUICommand CmdClear = new RoutedUICommand();
        public static RoutedUICommand CmdEqual = new RoutedUICommand();
        public static RoutedUICommand CmdBackspace = new RoutedUICommand();

        /// <summary>
        /// Cmd0 to Cmd9 append a decimal digit and CmdA to CmdF append an upper-case letter, which
        /// together cover the characters of a hexadecimal number.
        /// </summary>
        public static RoutedUICommand Cmd0 = new RoutedUICommand();
        public static RoutedUICommand Cmd1 = new RoutedUICommand();
        public static RoutedUICommand Cmd2 = new RoutedUICommand();
        public static RoutedUICommand Cmd3 = new RoutedUICommand();
        public static RoutedUICommand Cmd4 = new RoutedUICommand();
        public static RoutedUICommand Cmd5 = new RoutedUICommand();
        public static RoutedUICommand Cmd6 = new RoutedUICommand();
        public static RoutedUICommand Cmd7 = new RoutedUICommand();
        public static RoutedUICommand Cmd8 = new RoutedUICommand();
        public static RoutedUICommand Cmd9 = new RoutedUICommand();
        public static RoutedUICommand CmdA = new RoutedUICommand();
        public static RoutedUICommand CmdB = new RoutedUICommand();
        public static RoutedUICommand CmdC = new RoutedUICommand();
        public static RoutedUICommand CmdD = new RoutedUICommand();
        public static RoutedUICommand CmdE = new RoutedUICommand();
        public static RoutedUICommand CmdF = new RoutedUICommand();

        /// <summary>
        /// The dot and the four operators append their symbol as plain text; nothing evaluates the
        /// result, and CmdEqual leaves the text unchanged.
        /// </summary>
        public static RoutedUICommand CmdDot = new RoutedUICommand();
        public static RoutedUICommand CmdDivision = new RoutedUICommand();
        public static RoutedUICommand CmdMutiply = new RoutedUICommand();
        public static RoutedUICommand CmdMinus = new RoutedUICommand();
        public static RoutedUICommand CmdPlus = new RoutedUICommand();

        /// <summary>
        /// A command with no binding here is not handled by the keypad window, so a new command
        /// field needs both a registration in this method and a branch in RunCommand.
        /// </summary>
        private static void SetCommandbinding()
        {
            // Every command goes to the single RunCommand, which tells them apart by reference.
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdEnter, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdExit, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdClear, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdEqual, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdBackspace, RunCommand));

            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd0, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd1, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd2, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd3, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd4, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd5, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd6, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd7, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd8, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(Cmd9, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdA, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdB, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdC, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdD, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdE, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdF, RunCommand));

            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdDot, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdDivision, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdMutiply, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdMinus, RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), new CommandBinding(CmdPlus, RunCommand));
        }

        /// <summary>
        /// Handles all keypad commands against CurrentControl. Enter, Exit, Clear and Equal return
        /// early. All other keys rewrite the whole text through ScreenText and never insert at the
        /// caret.
        /// </summary>
        private static void RunCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The branches are tested in order and at most one runs; a command that matches none
            // of them falls through and changes nothing.
            if (e.Command == CmdEnter)
            {
                if (ScreenKeyboardWindow != null)
                {
                    // Enter closes the window without restoring the field's look. MoveFocus then
                    // makes the field lose focus, and its LostFocus handler does the restore.
                    ScreenKeyboardWindow.Close();
                    // With the field null, the next field that gains focus finds no open window,
                    // so OpenScreenKeyboard saves that field's own look and builds a fresh keypad
                    // for it.
                    ScreenKeyboardWindow = null;
                }

                // CurrentControl is always set here, because OpenScreenKeyboard assigns it before
                // creating the window. Moving to the next element in tab order makes this field
                // lose focus first, which restores its look with the window already closed, and
                // then the next element gains focus, which opens a new keypad only if that element
                // also has KeyboardShow set to true.
                CurrentControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                return;
            }

            else if (e.Command == CmdExit)
            {
                // Exit restores CurrentControl directly, but the field keeps focus, so the keypad
                // can be reopened by clicking the field.
                ExitScreenKeyboard(CurrentControl);
                return;
            }

            else if (e.Command == CmdClear)
            {
                // Going through ScreenText means a TextBox also gets its caret set to position 0
                // of the now empty text.
                ScreenText = "";
                return;
            }

            else if (e.Command == CmdEqual)
            {
                // Equal is bound and accepted, so pressing it does nothing rather than being left
                // unhandled.
                return;
            }

            else if (e.Command == CmdBackspace)
            {
                // Removes the last character no matter where the caret is. On empty text it stays
                // empty instead of throwing.
                ScreenText = string.IsNullOrEmpty(ScreenText) ? "" : ScreenText.Substring(0, ScreenText.Length - 1);
            }

            else if (e.Command == Cmd0)
            {
                // The int is turned into its text form by string concatenation, so this appends
                // "0".
                ScreenText += 0;
            }

            else if (e.Command == Cmd1)
            {
                // Each digit key reads the full text, appends, and writes it back. For example,
                // text "12" and Cmd3 give "123" with the caret at 3.
                ScreenText += 1;
            }

            else if (e.Command == Cmd2)
            {
                ScreenText += 2;
            }

            else if (e.Command == Cmd3)
            {
                ScreenText += 3;
            }

            else if (e.Command == Cmd4)
            {
                ScreenText += 4;
            }

            else if (e.Command == Cmd5)
            {
                ScreenText += 5;
            }

            else if (e.Command == Cmd6)
            {
                ScreenText += 6;
            }

            else if (e.Command == Cmd7)
            {
                ScreenText += 7;
            }

            else if (e.Command == Cmd8)
            {
                ScreenText += 8;
            }

            else if (e.Command == Cmd9)
            {
                ScreenText += 9;
            }

            else if (e.Command == CmdA)
            {
                // Nothing checks the result against any number format, so the keys 1, A and Dot in
                // that order give the text "1A.".
                ScreenText += "A";
            }

            else if (e.Command == CmdB)
            {
                ScreenText += "B";
            }

            else if (e.Command == CmdC)
            {
                ScreenText += "C";
            }

            else if (e.Command == CmdD)
            {
                ScreenText += "D";
            }

            else if (e.Command == CmdE)
            {
                ScreenText += "E";
            }

            else if (e.Command == CmdF)
            {
                ScreenText += "F";
            }

            else if (e.Command == CmdDot)
            {
                ScreenText += ".";
            }

            else if (e.Command == CmdDivision)
            {
                ScreenText += "/";
            }

            else if (e.Command == CmdMutiply)
            {
                ScreenText += "*";
            }

            else if (e.Command == CmdMinus)
            {
                ScreenText += "-";
            }

            else if (e.Command == CmdPlus)
            {
                ScreenText += "+";
            }
        }

        /// <summary>
        /// Reads and writes the text of a TextBox or the password of a PasswordBox. For any other
        /// control it reads as empty and ignores writes.
        /// </summary>
        private static String ScreenText
        {
            // A control that is neither a TextBox nor a PasswordBox reads as an empty string, so
            // keys compute their new text from "" and the later write is dropped.
            get
            {
                if (CurrentControl is TextBox)
                    return (CurrentControl as TextBox).Text;
                else if (CurrentControl is PasswordBox)
                    return (CurrentControl as PasswordBox).Password;
                else
                    return "";
            }
            // Each value written from RunCommand is a non-null string, built by concatenation, by
            // Substring or as "", so value.Length below always has a string to measure.
            set
            {
                // The as cast gives null for a PasswordBox or any other control, so the ?. call
                // moves the caret only in a TextBox and leaves other controls untouched.
                if (CurrentControl is TextBox)
                    (CurrentControl as TextBox).Text = value;
                else if (CurrentControl is PasswordBox)
                    (CurrentControl as PasswordBox).Password = value;
                else { }
                // Setting Text puts the caret at the start, so it is put back at the end.
                (CurrentControl as TextBox)?.Select(value.Length, 0);
            }
        }
    }
}
