/*
 * Shows the payment methods returned by DbService.QueryOtherPayMethods as tiles in ShowPanel and
 * lets the user pick one by clicking a tile or pressing a digit key. Both paths write the chosen
 * method's code to Program.WindowPayment.OtherPayMethodCode, then close with DialogResult true;
 * Cancel closes with false. The tiles are built on Loaded because their width comes from the
 * panel's measured width.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using NordeRia.Service;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// OtherPayMethod.xaml 的交互逻辑
    /// </summary>
    public partial class OtherPayMethod : NordeRia.Controls.NewWindow
    {
        /// <summary>
        /// One tile per entry of MpayMethod, in the same order; each tile's Content is its
        /// payMethod.
        /// </summary>
        List<UserControl> MethodsControls;
        List<Entity.payMethod> MpayMethod;
        
        public OtherPayMethod()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The query must finish before InitControls runs, since every tile is built from this
            // list.
            MpayMethod = DbService.QueryOtherPayMethods();
            InitControls();
        }

        private void InitControls()
        {
            MethodsControls = new List<UserControl>();
            // ActualWidth is only measured once layout has run, which is why this is called from
            // Window_Loaded; for example, 600 wide gives three tiles of 200 each.
            double panelWidth = this.ShowPanel.ActualWidth;
            int cols = 3;
            double ctrWidth = panelWidth / cols;
            this.ShowPanel.ItemWidth = panelWidth / cols;
            for (int i = 0; i < MpayMethod.Count; i++)
            {
                UserControl ctrl = new UserControl();
                ctrl.Content = MpayMethod[i];
                // The hint uses the list position plus one, while Window_KeyDown matches a key
                // against each method's seq value.
                ctrl.ToolTip = "快捷键:[ "+(i+1).ToString()+" ]";
                ctrl.ContentTemplate = (DataTemplate)this.FindResource("PayMethodTemplate");
                ctrl.Width = ctrWidth;
                ctrl.MouseLeftButtonUp += Method_MouseLeftButtonUp;
                MethodsControls.Add(ctrl);
            }
            
            this.ShowPanel.Children.Clear();
            foreach (var method in MethodsControls)
            {                
                ShowPanel.Children.Add(method);
            }
        }

        public void Method_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender is a tile built in InitControls, so its Content is the payMethod set
            // there.
            Entity.payMethod pay = (Entity.payMethod)((UserControl)sender).Content;
            Program.WindowPayment.OtherPayMethodCode = pay.code;
            this.DialogResult = true;
            this.Close();            
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Only digits 1 to 9 pick a method; any other key returns before the lookup.
            int seq = 0;

            switch (e.Key)
            {
                case Key.D1:
                case Key.NumPad1:
                    seq = 1; break;
                case Key.D2:
                case Key.NumPad2:
                    seq = 2; break;
                 case Key.D3:
                case Key.NumPad3:
                    seq = 3; break;
                 case Key.D4:
                case Key.NumPad4:
                    seq = 4; break;
                case Key.D5:
                case Key.NumPad5:
                    seq = 5; break;
                case Key.D6:
                case Key.NumPad6:
                    seq = 6; break;
                case Key.D7:
                case Key.NumPad7:
                    seq = 7; break;
                case Key.D8:
                case Key.NumPad8:
                    seq = 8; break;  
              case Key.D9:
                case Key.NumPad9:
                    seq = 9; break;
                default:
                    return;
            }

            var pm = MpayMethod.FirstOrDefault(c => c.seq == seq);
            // If no method has that seq, the key is ignored and the window stays open.
            if(pm != null){
                Program.WindowPayment.OtherPayMethodCode = pm.code;
                this.DialogResult = true;
                this.Close();            
            }
        }
    }
}
