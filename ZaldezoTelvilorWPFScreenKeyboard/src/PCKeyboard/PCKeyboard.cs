/*
 * Turns a borderless, always-on-top window into an on-screen PC keyboard for any WPF Control that
 * sets the attached KeyboardShow property to true, though text edits only reach a TextBox or a
 * PasswordBox. Setting that property hooks the control's focus events. On focus, the control's
 * background and border are saved and replaced by its Control* attached values, the control
 * becomes the shared CurrentControl, and one keyboard window is created, styled and placed under
 * it. On losing focus, the saved look is restored and the window closes. When one of the static
 * RoutedUICommands is raised inside a keyboard window, class-level bindings route it to
 * RunCommand, which edits the current control's text through ScreenText. All state is static, so
 * there is one keyboard and one target control at a time; a one-shot Shift and a toggled Caps Lock
 * decide which character a key types.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zaldezo.Telvilor.WPF.ScreenKeyboard.PCKeyboard
{

    /// <summary>
    /// The window serves as both the keyboard's visual and the owner of all shared state; instances
    /// only carry size and style, while every handler below is static and works on the single
    /// window held in ScreenKeyboardWindow.
    /// </summary>
    public class PCKeyboard : Window
    {
        /// <summary>
        /// Fixed keyboard width in device-independent units; the constructor applies it, and
        /// SetScreenKeyboardPosition uses the same value to keep the window inside the virtual
        /// screen, so both places see any change made here.
        /// </summary>
        private static double PCKeyboardWidth { get; set; } = 615;
        /// <summary>
        /// Height is applied only by the constructor; positioning ignores it and always places the
        /// window directly below the control.
        /// </summary>
        private static double PCKeyboardHeight { get; set; } = 249;
        /// <summary>
        /// The one open keyboard window, or null when none is shown. OpenScreenKeyboard creates it
        /// only when null, while Enter and ExitScreenKeyboard close it and set it back to null, so
        /// null also tells the next open to save fresh styling.
        /// </summary>
        private static Window ScreenKeyboardWindow = null;

        /// <summary>
        /// Styling the control had before the keyboard repainted it. It is captured only while no
        /// keyboard window exists and written back by ExitScreenKeyboard, so it holds one control's
        /// values at a time; repeated opens while the window is up leave it untouched.
        /// </summary>
        private static Brush PreviousTextBoxBackground = null;
        private static Brush PreviousTextBoxBorderBrush = null;
        private static Thickness PreviousTextBoxBorderThickness;
        /// <summary>
        /// 当前活动控件
        /// </summary>
        private static Control CurrentControl = null;

        /// <summary>
        /// Runs once, before the type is first used. C# runs all static field initializers before
        /// this body, so the RoutedUICommand fields declared further down already exist when
        /// SetCommandBinding wraps them.
        /// </summary>
        static PCKeyboard()
        {
            SetCommandBinding();
        }

        ~PCKeyboard()
        {
            System.GC.Collect();
        }

        public PCKeyboard()
        {
            this.Width = PCKeyboardWidth;
            this.Height = PCKeyboardHeight;
            // Setting DefaultStyleKey to this type makes WPF look up the style keyed by PCKeyboard
            // rather than the plain Window style, so the keyboard's appearance comes from that
            // style.
            this.DefaultStyleKey = typeof(PCKeyboard);
        }

        #region ★命令绑定

        /// <summary>
        /// 绑定命令
        /// </summary>
        private static void SetCommandBinding()
        {
            //绑定命令
            #region 键盘绑定
            //CommandBinding命令绑定
            CommandBinding CmdTlideBinding = new CommandBinding(CmdTlide, new ExecutedRoutedEventHandler(RunCommand));
            // Every key shares the single RunCommand handler, which tells keys apart by comparing
            // e.Command with the static command fields. Adding a key means adding a field, a
            // binding here, a registration below and a branch in RunCommand; skipping any one
            // leaves the key doing nothing.
            CommandBinding Cmd1Binding = new CommandBinding(Cmd1, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding Cmd2Binding = new CommandBinding(Cmd2, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding Cmd3Binding = new CommandBinding(Cmd3, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding Cmd4Binding = new CommandBinding(Cmd4, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding Cmd5Binding = new CommandBinding(Cmd5, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding Cmd6Binding = new CommandBinding(Cmd6, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding Cmd7Binding = new CommandBinding(Cmd7, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding Cmd8Binding = new CommandBinding(Cmd8, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding Cmd9Binding = new CommandBinding(Cmd9, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding Cmd0Binding = new CommandBinding(Cmd0, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdMinusBinding = new CommandBinding(CmdMinus, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdPlusBinding = new CommandBinding(CmdPlus, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdBackspaceBinding = new CommandBinding(CmdBackspace, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdTabBinding = new CommandBinding(CmdTab, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdQBinding = new CommandBinding(CmdQ, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdWBinding = new CommandBinding(CmdW, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdEBinding = new CommandBinding(CmdE, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdRBinding = new CommandBinding(CmdR, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdTBinding = new CommandBinding(CmdT, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdYBinding = new CommandBinding(CmdY, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdUBinding = new CommandBinding(CmdU, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdIBinding = new CommandBinding(CmdI, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdOBinding = new CommandBinding(CmdO, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdPBinding = new CommandBinding(CmdP, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdOpenCrulyBraceBinding = new CommandBinding(CmdOpenCrulyBrace, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdEndCrulyBraceBinding = new CommandBinding(CmdEndCrulyBrace, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdORBinding = new CommandBinding(CmdOR, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdCapsLockBinding = new CommandBinding(CmdCapsLock, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdABinding = new CommandBinding(CmdA, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdSBinding = new CommandBinding(CmdS, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdDBinding = new CommandBinding(CmdD, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdFBinding = new CommandBinding(CmdF, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdGBinding = new CommandBinding(CmdG, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdHBinding = new CommandBinding(CmdH, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdJBinding = new CommandBinding(CmdJ, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdKBinding = new CommandBinding(CmdK, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdLBinding = new CommandBinding(CmdL, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdColonBinding = new CommandBinding(CmdColon, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdDoubleInvertedCommaBinding = new CommandBinding(CmdDoubleInvertedComma, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdEnterBinding = new CommandBinding(CmdEnter, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdLeftShiftBinding = new CommandBinding(CmdLeftShift, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdZBinding = new CommandBinding(CmdZ, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdXBinding = new CommandBinding(CmdX, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdCBinding = new CommandBinding(CmdC, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdVBinding = new CommandBinding(CmdV, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdBBinding = new CommandBinding(CmdB, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdNBinding = new CommandBinding(CmdN, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdMBinding = new CommandBinding(CmdM, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdGreaterThanBinding = new CommandBinding(CmdGreaterThan, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdLessThanBinding = new CommandBinding(CmdLessThan, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdQuestionBinding = new CommandBinding(CmdQuestion, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdRightShiftBinding = new CommandBinding(CmdRightShift, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdLeftCtrlBinding = new CommandBinding(CmdLeftCtrl, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdLeftWinBinding = new CommandBinding(CmdLeftWin, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdLeftAltBinding = new CommandBinding(CmdLeftAlt, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdSpaceBinding = new CommandBinding(CmdSpace, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdRightAltBinding = new CommandBinding(CmdRightAlt, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdRightWinBinding = new CommandBinding(CmdRightWin, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdRightCtrlBinding = new CommandBinding(CmdRightCtrl, new ExecutedRoutedEventHandler(RunCommand));
            CommandBinding CmdExitBinding = new CommandBinding(CmdExit, new ExecutedRoutedEventHandler(RunCommand));

            //将命令绑定到wpf
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdTlideBinding);
            // Class bindings apply to every PCKeyboard instance, so windows created later by
            // OpenScreenKeyboard handle these commands without per-instance CommandBindings. They
            // are registered only once because this method runs only from the static constructor.
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd1Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd2Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd3Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd4Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd5Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd6Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd7Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd8Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd9Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), Cmd0Binding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdMinusBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdPlusBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdBackspaceBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdTabBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdQBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdWBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdEBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdRBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdTBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdYBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdUBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdIBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdOBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdPBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdOpenCrulyBraceBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdEndCrulyBraceBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdORBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdCapsLockBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdABinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdSBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdDBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdFBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdGBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdHBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdJBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdKBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdLBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdColonBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdDoubleInvertedCommaBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdEnterBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdLeftShiftBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdZBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdXBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdCBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdVBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdBBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdNBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdMBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdGreaterThanBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdLessThanBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdQuestionBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdRightShiftBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdLeftCtrlBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdLeftWinBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdLeftAltBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdSpaceBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdRightAltBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdRightWinBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdRightCtrlBinding);
            CommandManager.RegisterClassCommandBinding(typeof(PCKeyboard), CmdExitBinding);
            #endregion

        }

        /// <summary>
        /// Parameterless commands with no text or gestures; they serve only as identities that
        /// RunCommand compares by reference. Being public and static, they can be bound to key
        /// buttons from markup or code.
        /// </summary>
        public static RoutedUICommand CmdTlide = new RoutedUICommand();
        public static RoutedUICommand Cmd1 = new RoutedUICommand();
        public static RoutedUICommand Cmd2 = new RoutedUICommand();
        public static RoutedUICommand Cmd3 = new RoutedUICommand();
        public static RoutedUICommand Cmd4 = new RoutedUICommand();
        public static RoutedUICommand Cmd5 = new RoutedUICommand();
        public static RoutedUICommand Cmd6 = new RoutedUICommand();
        public static RoutedUICommand Cmd7 = new RoutedUICommand();
        public static RoutedUICommand Cmd8 = new RoutedUICommand();
        public static RoutedUICommand Cmd9 = new RoutedUICommand();
        public static RoutedUICommand Cmd0 = new RoutedUICommand();
        public static RoutedUICommand CmdMinus = new RoutedUICommand();
        public static RoutedUICommand CmdPlus = new RoutedUICommand();
        public static RoutedUICommand CmdBackspace = new RoutedUICommand();
        public static RoutedUICommand CmdTab = new RoutedUICommand();
        public static RoutedUICommand CmdQ = new RoutedUICommand();
        public static RoutedUICommand CmdW = new RoutedUICommand();
        public static RoutedUICommand CmdE = new RoutedUICommand();
        public static RoutedUICommand CmdR = new RoutedUICommand();
        public static RoutedUICommand CmdT = new RoutedUICommand();
        public static RoutedUICommand CmdY = new RoutedUICommand();
        public static RoutedUICommand CmdU = new RoutedUICommand();
        public static RoutedUICommand CmdI = new RoutedUICommand();
        public static RoutedUICommand CmdO = new RoutedUICommand();
        public static RoutedUICommand CmdP = new RoutedUICommand();
        public static RoutedUICommand CmdOpenCrulyBrace = new RoutedUICommand();
        public static RoutedUICommand CmdEndCrulyBrace = new RoutedUICommand();
        public static RoutedUICommand CmdOR = new RoutedUICommand();
        public static RoutedUICommand CmdCapsLock = new RoutedUICommand();
        public static RoutedUICommand CmdA = new RoutedUICommand();
        public static RoutedUICommand CmdS = new RoutedUICommand();
        public static RoutedUICommand CmdD = new RoutedUICommand();
        public static RoutedUICommand CmdF = new RoutedUICommand();
        public static RoutedUICommand CmdG = new RoutedUICommand();
        public static RoutedUICommand CmdH = new RoutedUICommand();
        public static RoutedUICommand CmdJ = new RoutedUICommand();
        public static RoutedUICommand CmdK = new RoutedUICommand();
        public static RoutedUICommand CmdL = new RoutedUICommand();
        public static RoutedUICommand CmdColon = new RoutedUICommand();
        public static RoutedUICommand CmdDoubleInvertedComma = new RoutedUICommand();
        public static RoutedUICommand CmdEnter = new RoutedUICommand();
        public static RoutedUICommand CmdLeftShift = new RoutedUICommand();
        public static RoutedUICommand CmdZ = new RoutedUICommand();
        public static RoutedUICommand CmdX = new RoutedUICommand();
        public static RoutedUICommand CmdC = new RoutedUICommand();
        public static RoutedUICommand CmdV = new RoutedUICommand();
        public static RoutedUICommand CmdB = new RoutedUICommand();
        public static RoutedUICommand CmdN = new RoutedUICommand();
        public static RoutedUICommand CmdM = new RoutedUICommand();
        public static RoutedUICommand CmdGreaterThan = new RoutedUICommand();
        public static RoutedUICommand CmdLessThan = new RoutedUICommand();
        public static RoutedUICommand CmdQuestion = new RoutedUICommand();
        public static RoutedUICommand CmdRightShift = new RoutedUICommand();
        public static RoutedUICommand CmdLeftCtrl = new RoutedUICommand();
        public static RoutedUICommand CmdLeftWin = new RoutedUICommand();
        public static RoutedUICommand CmdLeftAlt = new RoutedUICommand();
        public static RoutedUICommand CmdSpace = new RoutedUICommand();
        public static RoutedUICommand CmdRightAlt = new RoutedUICommand();
        public static RoutedUICommand CmdRightWin = new RoutedUICommand();
        public static RoutedUICommand CmdRightCtrl = new RoutedUICommand();
        public static RoutedUICommand CmdExit = new RoutedUICommand();

        #region 单个按键实现命令功能

        /// <summary>
        /// 实现命令
        /// </summary>
        /// <param name="sender">执行对象</param>
        /// <param name="e">命令</param>
        private static void RunCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Each branch handles one key. Printable keys append to the end of ScreenText, never
            // at the caret, so typing always extends the text. Shift is one-shot: any branch that
            // types a shift-sensitive character, directly or through AddKeyboardInput, clears
            // ShiftFlag. Backspace, Tab, Space, Caps Lock, Enter and the other modifiers leave it
            // set.
            if (CmdTlide == e.Command)//~ `
            {
                // Example: after a Shift press this key appends "~" and clears ShiftFlag, so
                // pressing it again appends "`".
                ScreenText += ShiftFlag == true ? "~" : "`";
                ShiftFlag = false;
            }
            else if (Cmd1 == e.Command)//1
            {
                ScreenText += ShiftFlag == true ? "!" : "1";
                ShiftFlag = false;
            }
            else if (Cmd2 == e.Command)//2
            {
                ScreenText += ShiftFlag == true ? "@" : "2";
                ShiftFlag = false;
            }
            else if (Cmd3 == e.Command)//3
            {
                ScreenText += ShiftFlag == true ? "#" : "3";
                ShiftFlag = false;
            }
            else if (Cmd4 == e.Command)//4
            {
                ScreenText += ShiftFlag == true ? "$" : "4";
                ShiftFlag = false;
            }
            else if (Cmd5 == e.Command)//5
            {
                ScreenText += ShiftFlag == true ? "%" : "5";
                ShiftFlag = false;
            }
            else if (Cmd6 == e.Command)//6
            {
                ScreenText += ShiftFlag == true ? "^" : "6";
                ShiftFlag = false;
            }
            else if (Cmd7 == e.Command)//7
            {
                ScreenText += ShiftFlag == true ? "&" : "7";
                ShiftFlag = false;
            }
            else if (Cmd8 == e.Command)//8
            {
                ScreenText += ShiftFlag == true ? "*" : "8";
                ShiftFlag = false;
            }
            else if (Cmd9 == e.Command)//9
            {
                ScreenText += ShiftFlag == true ? "(" : "9";
                ShiftFlag = false;
            }
            else if (Cmd0 == e.Command)//0
            {
                ScreenText += ShiftFlag == true ? ")" : "0";
                ShiftFlag = false;
            }
            else if (CmdMinus == e.Command)//减
            {
                ScreenText += ShiftFlag == true ? "_" : "-";
                ShiftFlag = false;
            }
            else if (CmdPlus == e.Command)//加
            {
                // The key named Plus types "=" unshifted and "+" only with Shift, matching the
                // physical key that carries both.
                ScreenText += ShiftFlag == true ? "+" : "=";
                ShiftFlag = false;
            }
            else if (CmdBackspace == e.Command)//回格
            {
                // Drops the last character, so "abc" becomes "ab". On null or empty text it writes
                // an empty string instead, so repeated presses at length zero never call Substring
                // with a negative length.
                ScreenText = string.IsNullOrEmpty(ScreenText) ? "" : ScreenText.Substring(0, ScreenText.Length - 1);
            }
            else if (CmdTab == e.Command)//Tab
            {
                // Tab is typed as three spaces rather than a tab character or a focus move, and it
                // leaves ShiftFlag as it was.
                ScreenText += "   ";
            }
            else if (CmdQ == e.Command)//Q
            {
                // Letters go through AddKeyboardInput, which picks the case from Caps Lock and
                // Shift and also clears Shift.
                ScreenText += AddKeyboardInput('Q');
            }
            else if (CmdW == e.Command)//W
            {
                ScreenText += AddKeyboardInput('W');
            }
            else if (CmdE == e.Command)//E
            {
                ScreenText += AddKeyboardInput('E');
            }
            else if (CmdR == e.Command)//R
            {
                ScreenText += AddKeyboardInput('R');
            }
            else if (CmdT == e.Command)//T
            {
                ScreenText += AddKeyboardInput('T');
            }
            else if (CmdY == e.Command)//Y
            {
                ScreenText += AddKeyboardInput('Y');
            }
            else if (CmdU == e.Command)//U
            {
                ScreenText += AddKeyboardInput('U');
            }
            else if (CmdI == e.Command)//I
            {
                ScreenText += AddKeyboardInput('I');
            }
            else if (CmdO == e.Command)//O
            {
                ScreenText += AddKeyboardInput('O');
            }
            else if (CmdP == e.Command)//P
            {
                ScreenText += AddKeyboardInput('P');
            }
            else if (CmdOpenCrulyBrace == e.Command)//{
            {
                // The bracket keys type "[" and "]" plain and the braces only with Shift, whatever
                // the command names say.
                ScreenText += ShiftFlag == true ? "{" : "[";
                ShiftFlag = false;
            }
            else if (CmdEndCrulyBrace == e.Command)//}
            {
                ScreenText += ShiftFlag == true ? "}" : "]";
                ShiftFlag = false;
            }
            else if (CmdOR == e.Command)//|
            {
                // The verbatim string is a single backslash, typed when Shift is off.
                ScreenText += ShiftFlag == true ? "|" : @"\";
                ShiftFlag = false;
            }
            else if (CmdCapsLock == e.Command)//CapsLock
            {
                // Caps Lock toggles rather than acting once; it stays on until pressed again and
                // is shared by every control because the flag is static.
                CapsLockFlag = CapsLockFlag == true ? false : true;
            }
            else if (CmdA == e.Command)//A
            {
                ScreenText += AddKeyboardInput('A');
            }
            else if (CmdS == e.Command)//S
            {
                ScreenText += AddKeyboardInput('S');
            }
            else if (CmdD == e.Command)//D
            {
                ScreenText += AddKeyboardInput('D');
            }
            else if (CmdF == e.Command)//F
            {
                ScreenText += AddKeyboardInput('F');
            }
            else if (CmdG == e.Command)//G
            {
                ScreenText += AddKeyboardInput('G');
            }
            else if (CmdH == e.Command)//H
            {
                ScreenText += AddKeyboardInput('H');
            }
            else if (CmdJ == e.Command)//J
            {
                ScreenText += AddKeyboardInput('J');
            }
            else if (CmdK == e.Command)//K
            {
                ScreenText += AddKeyboardInput('K');
            }
            else if (CmdL == e.Command)//L
            {
                ScreenText += AddKeyboardInput('L');
            }
            else if (CmdColon == e.Command)//: ; 冒号分号
            {
                ScreenText += ShiftFlag == true ? ":" : ";";
                ShiftFlag = false;
            }
            else if (CmdDoubleInvertedComma == e.Command)//“ ' 双引号单引号
            {
                // Shifted gives an escaped double quote and unshifted a single quote.
                ScreenText += ShiftFlag == true ? "\"" : "'";
                ShiftFlag = false;
            }
            else if (CmdEnter == e.Command)//回车 Enter
            {
                // Enter closes the window and clears the reference, then moves focus to the next
                // control in tab order; CurrentControl must already be set by OpenScreenKeyboard.
                // If focus does leave, the control's LostFocus handler runs ExitScreenKeyboard,
                // which restores the saved styling and skips the close because the reference is
                // already null. If the next control also has KeyboardShow, its GotFocus finds no
                // window and opens a fresh keyboard for it.
                if (ScreenKeyboardWindow != null)
                {
                    ScreenKeyboardWindow.Close();
                    ScreenKeyboardWindow = null;
                }
                //回车键是一个模拟功能用于关闭居于键盘的软键盘
                CurrentControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            else if (CmdLeftShift == e.Command || CmdRightShift == e.Command)//左shift 右shift
            {
                // Both Shift keys only arm the flag, so pressing Shift twice equals pressing it
                // once; the next character key consumes it.
                ShiftFlag = true;
            }
            else if (CmdZ == e.Command)//z
            {
                ScreenText += AddKeyboardInput('Z');
            }
            else if (CmdX == e.Command)//X
            {
                ScreenText += AddKeyboardInput('X');
            }
            else if (CmdC == e.Command)//C
            {
                ScreenText += AddKeyboardInput('C');
            }
            else if (CmdV == e.Command)//V
            {
                ScreenText += AddKeyboardInput('V');
            }
            else if (CmdB == e.Command)//B
            {
                ScreenText += AddKeyboardInput('B');
            }
            else if (CmdN == e.Command)//N
            {
                ScreenText += AddKeyboardInput('N');
            }
            else if (CmdM == e.Command)//M
            {
                ScreenText += AddKeyboardInput('M');
            }
            else if (CmdLessThan == e.Command)//< ,
            {
                // CmdLessThan is the comma key and CmdGreaterThan the period key; each types its
                // symbol only after Shift.
                ScreenText += ShiftFlag == true ? "<" : ",";
                ShiftFlag = false;
            }
            else if (CmdGreaterThan == e.Command)//> .
            {
                ScreenText += ShiftFlag == true ? ">" : ".";
                ShiftFlag = false;
            }
            else if (CmdQuestion == e.Command)//? /
            {
                ScreenText += ShiftFlag == true ? "?" : "/";
                ShiftFlag = false;
            }
            else if (CmdLeftCtrl == e.Command || CmdRightCtrl == e.Command)//左Ctrl 右Ctrl
            {
                // Ctrl, Win and Alt only set their flags and append nothing to the text.
                CtrlFlag = true;
            }
            else if (CmdLeftWin == e.Command || CmdRightWin == e.Command)//左win 右win
            {
                WinFlag = true;
            }
            else if (CmdLeftAlt == e.Command || CmdRightAlt == e.Command)//左alt 右alt
            {
                AltFlag = true;
            }
            else if (CmdSpace == e.Command)//Space
            {
                // Space appends one blank and, like Tab, keeps ShiftFlag.
                ScreenText += " ";
            }
            else if (CmdExit == e.Command)//Exit
            {
                // Exit restores the current control's styling and closes the window but leaves
                // focus where it is, unlike Enter.
                ExitScreenKeyboard(CurrentControl);
            }
        }
        #endregion
        #endregion

        #region ★软键盘定义
        /// <summary>
        /// Backing fields for the modifier state. All of them are static, so one keyboard state is
        /// shared by every control that uses the keyboard.
        /// </summary>
        private static bool _capsLockFlag;
        private static bool _shiftFlag;
        private static bool _ctrlFlag;
        private static bool _winFlag;
        private static bool _altFlag;
        /// <summary>
        /// Caps Lock键
        /// </summary>
        private static bool CapsLockFlag { get => _capsLockFlag; set => _capsLockFlag = value; }
        /// <summary>
        /// Shift键
        /// </summary>
        private static bool ShiftFlag { get => _shiftFlag; set => _shiftFlag = value; }
        /// <summary>
        /// Control键
        /// </summary>
        private static bool CtrlFlag { get => _ctrlFlag; set => _ctrlFlag = value; }
        /// <summary>
        /// Window键
        /// </summary>
        private static bool WinFlag { get => _winFlag; set => _winFlag = value; }
        /// <summary>
        /// Alt键
        /// </summary>
        private static bool AltFlag { get => _altFlag; set => _altFlag = value; }
        /// <summary>
        /// Reads and writes the whole text of CurrentControl: Text for a TextBox, Password for a
        /// PasswordBox. Any other control, or no control at all, reads as empty and ignores writes,
        /// so keys pressed then change nothing.
        /// </summary>
        private static string ScreenText
        {
            get
            {
                if (CurrentControl is TextBox)
                    return (CurrentControl as TextBox).Text;
                else if (CurrentControl is PasswordBox)
                    return (CurrentControl as PasswordBox).Password;
                else
                    return "";
            }
            // Each key press replaces the whole value. For a PasswordBox only Password is
            // replaced, and no caret call is made because the cast to TextBox yields null.
            set
            {
                if (CurrentControl is TextBox)
                    (CurrentControl as TextBox).Text = value;
                else if (CurrentControl is PasswordBox)
                    (CurrentControl as PasswordBox).Password = value;
                else
                {
                }
                // Setting Text puts the caret at the start, so it is put back at the end.
                (CurrentControl as TextBox)?.Select(value.Length, 0);
            }
        }
        /// <summary>
        /// 根据大小写将字符串转为大小写
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static char AddKeyboardInput(char input)
        {
            // Caps Lock and Shift cancel each other, so the letter is upper case when exactly one
            // of them is on. With 'Q': neither gives 'q', Shift alone 'Q', Caps alone 'Q', both
            // 'q'.
            if (CapsLockFlag)
            {
                input = ShiftFlag == true ? char.ToLower(input) : char.ToUpper(input);
            }
            else
            {
                input = ShiftFlag == true ? char.ToUpper(input) : char.ToLower(input);
            }
            // Clearing Shift here makes it apply to this one letter only, whichever case was
            // chosen.
            ShiftFlag = false;
            return input;
        }
        /// <summary>
        /// 设置软键盘窗口的位置
        /// </summary>
        private static void SetScreenKeyboardPosition()
        {
            // Anchors the keyboard 3 units below the control's bottom-left corner. CurrentControl
            // must be set and ScreenKeyboardWindow created, as OpenScreenKeyboard does before
            // calling this. PointToScreen turns the control-relative point into screen coordinates
            // and throws if the control is not in a displayed window.
            var location = new Point(0, CurrentControl.ActualHeight + 3);
            // Horizontal placement below: if the keyboard would run past the virtual screen's
            // width, it slides left by the overflow. For example, X = 1500 with width 615 on a
            // 1920-wide screen overflows by 195, giving Left = 1305 so the right edge sits at
            // 1920.
            var p = CurrentControl.PointToScreen(location);
            //若当前控件的横向坐标加上当前居于键盘的控件的宽度大于了虚拟屏幕的宽度则需要调整横向坐标
            if (PCKeyboardWidth + p.X > SystemParameters.VirtualScreenWidth)
            {
                //获取超出虚拟屏幕的距离差值
                double offset = PCKeyboardWidth + p.X - SystemParameters.VirtualScreenWidth;
                //获得调整过后的横坐标并赋值
                ScreenKeyboardWindow.Left = p.X - offset;
            }
            else if (p.X <= 1)
            {
                // A control at or left of x = 1 pins the keyboard at 1 so its left side stays on
                // screen; the overflow check above wins if both conditions could hold.
                ScreenKeyboardWindow.Left = 1;
            }
            else//否则不调整，直接取横坐标
            {
                // Otherwise the keyboard lines up with the control's left edge.
                ScreenKeyboardWindow.Left = p.X;
            }
            // Only the horizontal position is clamped; Top always follows the control's bottom
            // edge plus the 3-unit gap.
            ScreenKeyboardWindow.Top = p.Y;
            // Show is non-modal, so OpenScreenKeyboard returns right after the window appears.
            ScreenKeyboardWindow.Show();
        }
        /// <summary>
        /// 打开虚拟键盘
        /// </summary>
        public static void OpenScreenKeyboard(object sender)
        {
            // sender must be a Control, which the focus and mouse handlers guarantee by passing
            // the control itself; any other object leaves tb null.
            Control tb = sender as System.Windows.Controls.Control;
            // Styling is saved only when no keyboard is open. A repeated open for the same
            // control, such as from the mouse handler, would otherwise save the already-repainted
            // colors as the originals.
            if (ScreenKeyboardWindow == null)
            {
                // The three values are saved together so ExitScreenKeyboard can write all of them
                // back at once.
                PreviousTextBoxBackground = tb.Background;
                PreviousTextBoxBorderBrush = tb.BorderBrush;
                PreviousTextBoxBorderThickness = tb.BorderThickness;
            }
            // The highlight comes from the control's Control* attached properties, falling back to
            // their registered defaults of a white background and a 1-unit black border.
            tb.Background = GetControlBackground(tb);
            tb.BorderBrush = GetControlBorderBrush(tb);
            tb.BorderThickness = GetControlBorderThickness(tb);
            // From here on RunCommand edits this control. Reopening for another control while the
            // window exists only changes the target and does not move the window.
            CurrentControl = tb;
            // Creation, styling and positioning happen once per open; later calls while the window
            // exists skip this whole block.
            if (ScreenKeyboardWindow == null)
            {
                ScreenKeyboardWindow = new PCKeyboard();
                // AllowsTransparency requires WindowStyle None and must be set before the window
                // is shown. Together with NoResize, no taskbar entry and Topmost, this gives a
                // borderless floating panel above other windows.
                ScreenKeyboardWindow.AllowsTransparency = true;
                ScreenKeyboardWindow.WindowStyle = WindowStyle.None;
                ScreenKeyboardWindow.WindowState = WindowState.Normal;
                ScreenKeyboardWindow.ResizeMode = ResizeMode.NoResize;
                ScreenKeyboardWindow.ShowInTaskbar = false;
                ScreenKeyboardWindow.Topmost = true;
                // The keyboard's colors are read from the target control's Keyboard* attached
                // properties, so each control can theme its own keyboard; the defaults are a light
                // gray background and a 1-unit black border.
                ScreenKeyboardWindow.Background = GetKeyboardBackground(tb);
                ScreenKeyboardWindow.BorderBrush = GetKeyboardBorderBrush(tb);
                ScreenKeyboardWindow.BorderThickness = GetKeyboardBorderThickness(tb);
                // A left-button press on the window lets the user drag the keyboard; DragMove
                // needs the button to be down, which holds inside this handler.
                ScreenKeyboardWindow.MouseLeftButtonDown += new MouseButtonEventHandler((obj, ex) =>
                {
                    ScreenKeyboardWindow.DragMove();
                });
                // Positioning runs last, so the window is placed and shown already fully
                // configured.
                SetScreenKeyboardPosition();
            }
        }

        /// <summary>
        /// 关闭虚拟键盘
        /// </summary>
        public static void ExitScreenKeyboard(object sender)
        {
            // Restores the styling saved by the last open that found no window; sender must be a
            // Control.
            Control tb = sender as Control;
            tb.Background = PreviousTextBoxBackground;
            tb.BorderBrush = PreviousTextBoxBorderBrush;
            tb.BorderThickness = PreviousTextBoxBorderThickness;
            // The close is skipped when Enter has already closed the window, so this method can
            // run after Enter without error.
            if (ScreenKeyboardWindow != null)
            {
                ScreenKeyboardWindow.Close();
                ScreenKeyboardWindow = null;
            }
        }

        #endregion

        #region ★依赖属性
        /// <summary>
        /// Keyboard显示
        /// </summary>
        private static readonly DependencyProperty KeyboardShowProperty = DependencyProperty.RegisterAttached
            ("KeyboardShow", typeof(bool), typeof(PCKeyboard), new PropertyMetadata(false, KeyboardShowPropertyChanged));
        /// <summary>
        /// Keyboard背景
        /// </summary>
        private static readonly DependencyProperty KeyboardBackgroundProperty = DependencyProperty.RegisterAttached
            ("KeyboardBackground", typeof(Brush), typeof(PCKeyboard), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Color.FromRgb(239, 239, 239))));
        /// <summary>
        /// Keyboard边框颜色
        /// </summary>
        private static readonly DependencyProperty KeyboardBorderBrushProperty = DependencyProperty.RegisterAttached
            ("KeyboardBorderBrush", typeof(Brush), typeof(PCKeyboard), new PropertyMetadata(Brushes.Black));
        /// <summary>
        /// Keyboard边框厚度
        /// </summary>
        private static readonly DependencyProperty KeyboardBorderThicknessProperty = DependencyProperty.RegisterAttached
            ("KeyboardBorderThickness", typeof(Thickness), typeof(PCKeyboard), new PropertyMetadata(new Thickness(1)));

        /// <summary>
        /// 控件背景
        /// </summary>
        private static readonly DependencyProperty ControlBackgroundProperty = DependencyProperty.RegisterAttached
            ("ControlBackground", typeof(Brush), typeof(PCKeyboard), new PropertyMetadata(Brushes.White));
        /// <summary>
        /// 控件边框颜色
        /// </summary>
        private static readonly DependencyProperty ControlBorderBrushProperty = DependencyProperty.RegisterAttached
            ("ControlBorderBrush", typeof(Brush), typeof(PCKeyboard), new PropertyMetadata(Brushes.Black));
        /// <summary>
        /// 控件边框厚度
        /// </summary>
        private static readonly DependencyProperty ControlBorderThicknessProperty = DependencyProperty.RegisterAttached
            ("ControlBorderThickness", typeof(Thickness), typeof(PCKeyboard), new PropertyMetadata(new Thickness(1)));

        #region 获取依赖属性函数
        /// <summary>
        /// 判断KeyboardShowProperty是否开启
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetKeyboardShow(DependencyObject obj)
        {
            // KeyboardShow is the switch that wires a control to the keyboard, and its change
            // callback does the wiring; the default false leaves controls untouched.
            return (bool)obj.GetValue(KeyboardShowProperty);
        }
        /// <summary>
        /// 设置KeyboardShowProperty的值
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetKeyboardShow(DependencyObject obj, bool value)
        {
            // WPF calls the change callback only when the value actually changes, so setting true
            // twice does not subscribe the focus handlers twice.
            obj.SetValue(KeyboardShowProperty, value);
        }
        /// <summary>
        /// 实现KeyboardShowProperty
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void KeyboardShowPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the boxed bool, so ToString yields "True" or "False" and Parse maps it
            // back.
            if (bool.Parse(e.NewValue.ToString()))
            {
                var element = sender as Control;
                if (element != null)
                {
                    // Only Controls get handlers, because OnGotFocus and OnLostFocus cast the
                    // sender to Control.
                    element.GotFocus += OnGotFocus;
                    element.LostFocus += OnLostFocus;
                }
            }
            else
            {
                // Unsubscribing accepts any FrameworkElement; removing handlers that were never
                // added has no effect.
                var element = sender as FrameworkElement;

                if (element != null)
                {
                    element.GotFocus -= OnGotFocus;
                    element.LostFocus -= OnLostFocus;
                }
            }

        }

        /// <summary>
        /// 控件获得焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = sender as TextBox;
                // Puts the caret at the end so what the user sees matches where RunCommand
                // appends.
                tb.SelectionStart = tb.Text.Length;
            }
            // The mouse handler is added after opening; OnLostFocus removes it again, pairing each
            // add with a remove.
            OpenScreenKeyboard(sender);
            (sender as Control).PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on a control that already has focus raises no GotFocus, so this reopens the
            // keyboard after the Exit key closed it and reapplies the highlight. Being a Preview
            // handler, it runs before the control handles the click itself.
            OpenScreenKeyboard(sender);
        }

        /// <summary>
        /// 当前控件失去焦点，关闭被居于该控件的软键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Restores styling and closes the keyboard whenever the control loses focus, then
            // detaches the mouse handler; removing with a new delegate works because delegates for
            // the same static method compare equal.
            ExitScreenKeyboard(sender);
            (sender as Control).PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnMouseLeftButtonDown);
        }

        /// <summary>
        /// 布局更新时重新定位软键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnLayoutUpdated(object sender, EventArgs e)
        {
            // Repositions the keyboard under CurrentControl and shows it again; both the window
            // and the control must be non-null.
            SetScreenKeyboardPosition();
        }

        /// <summary>
        /// Keyboard背景颜色
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Brush GetKeyboardBackground(DependencyObject obj)
        {
            // Read only when the window is created, so a change made while the keyboard is open
            // shows at the next open.
            return (Brush)obj.GetValue(KeyboardBackgroundProperty);
        }
        /// <summary>
        /// Keyboard背景颜色
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetKeyboardBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(KeyboardBackgroundProperty, value);
        }
        /// <summary>
        /// Keyboard边框颜色
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Brush GetKeyboardBorderBrush(DependencyObject obj)
        {
            // Like the background, read once per window creation from the target control.
            return (Brush)obj.GetValue(KeyboardBorderBrushProperty);
        }

        /// <summary>
        /// Keyboard边框颜色
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetKeyboardBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(KeyboardBorderBrushProperty, value);
        }

        /// <summary>
        /// Keyboard边框厚度
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Thickness GetKeyboardBorderThickness(DependencyObject obj)
        {
            // Read once per window creation; the default is 1 unit on every side.
            return (Thickness)obj.GetValue(KeyboardBorderThicknessProperty);
        }

        /// <summary>
        /// Keyboard边框厚度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetKeyboardBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(KeyboardBorderThicknessProperty, value);
        }

        /// <summary>
        /// 控件背景颜色
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Brush GetControlBackground(DependencyObject obj)
        {
            // Read on every OpenScreenKeyboard call, including each click, so a change shows at
            // the next focus or click.
            return (Brush)obj.GetValue(ControlBackgroundProperty);
        }
        /// <summary>
        /// 控件背景颜色
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetControlBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ControlBackgroundProperty, value);
        }
        /// <summary>
        /// 控件边框颜色
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Brush GetControlBorderBrush(DependencyObject obj)
        {
            // Applied together with the background each time the keyboard opens or is clicked for
            // this control.
            return (Brush)obj.GetValue(ControlBorderBrushProperty);
        }

        /// <summary>
        /// 控件边框颜色
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetControlBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ControlBorderBrushProperty, value);
        }

        /// <summary>
        /// 控件边框厚度
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Thickness GetControlBorderThickness(DependencyObject obj)
        {
            // Applied on every open; the saved original thickness is what ExitScreenKeyboard puts
            // back.
            return (Thickness)obj.GetValue(ControlBorderThicknessProperty);
        }

        /// <summary>
        /// 控件边框厚度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetControlBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ControlBorderThicknessProperty, value);
        }
        #endregion

        #endregion
    }
}
