/*
 * Shows a modal message dialog with either a single OK button or Yes and No buttons, and reports
 * which button closed it. Show moves itself onto the application's UI thread when called from
 * another thread, blocking the caller until the dialog closes. Closing the window any other way
 * leaves Result at None.
 */
using System;
using System.Windows;

namespace NordeRia.Controls
{
    public enum CMessageBoxButton
    {
        OK,
        YesNO
    }

    public enum CMessageBoxResult
    {
        None,
        OK,
        Yes,
        No
    }

    /// <summary>
    /// 提示框，可在任意线程调用
    /// </summary>
    public partial class CMessageBox : NewWindow
    {
        private string m_Message;
        public string Message
        {
            get { return m_Message; }
            set
            {
                m_Message = value;
                NotifyPropertyChanged("Message");
            }
        }

        private string m_Caption;
        public string Caption
        {
            get { return m_Caption; }
            set
            {
                m_Caption = value;
                NotifyPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// Stays None if the window is closed without a button, e.g. from the title bar, so callers
        /// must treat None as neither yes nor no.
        /// </summary>
        public CMessageBoxResult Result = CMessageBoxResult.None;

        public CMessageBox(string text, string caption, CMessageBoxButton buttons)
        {
            InitializeComponent();
            Message = text;
            Caption = caption;
            // Only YesNO shows Yes and No; OK shows just the OK button.
            bool yesno = buttons == CMessageBoxButton.YesNO;
            BtnOK.Visibility = yesno ? Visibility.Collapsed : Visibility.Visible;
            BtnYes.Visibility = yesno ? Visibility.Visible : Visibility.Collapsed;
            BtnNo.Visibility = yesno ? Visibility.Visible : Visibility.Collapsed;
        }

        public static CMessageBoxResult Show(string text)
        {
            return Show(text, "提示", CMessageBoxButton.OK);
        }

        public static CMessageBoxResult Show(string text, string caption, CMessageBoxButton buttons)
        {
            Application app = Application.Current;
            if (app != null && !app.Dispatcher.CheckAccess())
            {
                // Dispatcher.Invoke is synchronous, so the calling thread waits for the user's
                // answer. The recursive call then takes the direct path on the UI thread.
                return app.Dispatcher.Invoke(new Func<CMessageBoxResult>(() => Show(text, caption, buttons)));
            }
            CMessageBox box = new CMessageBox(text, caption, buttons);
            // ShowDialog blocks until a button handler sets Result and calls Close.
            box.ShowDialog();
            return box.Result;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Result = CMessageBoxResult.OK;
            Close();
        }

        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            Result = CMessageBoxResult.Yes;
            Close();
        }

        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            Result = CMessageBoxResult.No;
            Close();
        }
    }
}
