/*
 * Short-lived popup that shows payment details. It binds to Program.WindowPayment, with txtPayment
 * bound to Program.main, and closes itself on any key press, any mouse button press or loss of
 * focus.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using ZXing.QrCode;
using ZXing;
using System.Windows.Threading;
using System.Windows.Input;

namespace NordeRia.Ui.Main
{
    public partial class PaymentInfo
    {
        public PaymentInfo()
        {
            InitializeComponent();
        }

        private void Window_KeyDown_1(object sender, KeyEventArgs e)
        {
            this.Close();
            return;
        }

        private void Window_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            this.Close();
            return;
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = Program.WindowPayment;
            this.txtPayment.DataContext = Program.main;

            // Activating brings the popup to the front with focus, so the LostFocus handler can
            // close it as soon as focus moves elsewhere.
            this.Activate();
        }

        private void NewWindow_LostFocus_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Close();
            return;
        }
    }
}
