/*
 * Counts down from ten in a window that binds to itself: a one-second DispatcherTimer lowers info
 * on each tick, and the window closes when info reaches zero or Program.main reports a nonzero
 * weight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using System.Windows.Threading;
using NordeRia.Entity;
using NordeRia.Controls;
using NordeRia.Service;
using System.Web;
using MessageBox = NordeRia.Controls.CMessageBox;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// ExpirationTips.xaml 的交互逻辑
    /// </summary>
    public partial class ExpirationTips : NewWindow
    {
        public virtual int info
        {
            get { return m_info; }
            set { m_info = value; NotifyPropertyChanged("info"); }
        }

        private int m_info = 10;

        DispatcherTimer CountDownTimmer = new DispatcherTimer();

        public ExpirationTips()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // From 10 the ticks give 9 down to 0 over ten seconds, and the eleventh tick closes
            // the window, so it stays open about eleven seconds.
            info = 10;
            this.DataContext = this;
            CountDownTimmer.Tick += new EventHandler(CountDownTimmer_Tick);
            CountDownTimmer.Interval = TimeSpan.FromSeconds(1);
            CountDownTimmer.Start();
        }

        void CountDownTimmer_Tick(object sender, EventArgs e)
        {
            // Program.main must be set before the first tick, since its weight is read on every
            // tick.
            if (info == 0 || Program.main.weight != 0)
            {
                this.Close();
                return;
            }
            else
            {
                info = info - 1;
            }
        }
    }
}
