/*
 * Records a cashier cash withdrawal: loading seeds a withdrawinfo with the logged-in user and
 * store ids and binds the window to itself, and confirming sends the amount as cashier operation
 * 2, stores the withdrawal locally, saves any returned id as the cashier enter id, then closes.
 */
using System.Windows;
using System.Windows.Controls;
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// CashierWithdraw.xaml 的交互逻辑
    /// </summary>
    public partial class CashierWithdraw : NewWindow
    {
        private withdrawinfo m_info;
        public virtual withdrawinfo info
        {
            get { return m_info; }
            // Raising the change notification lets bindings follow the new object assigned in
            // Window_Loaded.
            set { m_info = value; NotifyPropertyChanged("info"); }
        }
        public CashierWithdraw()
        {
            InitializeComponent();
        }

        public void ShortCutOpenDrawer()
        {
            LptControl.PushDrawer();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            info = new withdrawinfo();
            // int.Parse throws if the stored login ids are not numeric.
            info.userid = int.Parse(BaseService.GetLoginUserId());
            info.storeid = int.Parse(BaseService.GetLoginStoreId());
            this.DataContext = this;
        }

        private void BtnShortCutOK_Click(object sender, RoutedEventArgs e)
        {
            // Zero or negative amounts show a warning and keep the window open.
            if (info.amount <= 0)
            {
                CMessageBox.Show(Constants.CashierWithdrawWarning);
                return;
            }
            string interId = BaseService.GetCashierInterId();
            // The remote operation runs before the local insert, using the current cashier id.
            string newInterId = ClientSynRequest.CashierOperation(interId, info.amount, 2);
            DbService.InsertWithDraw(info);
            // A null or empty newInterId skips saving the cashier state, but the withdrawal has
            // already been stored locally.
            if(!string.IsNullOrEmpty(newInterId))
            {
                Sysparms enterIdParam = new Sysparms(0, Constants.CashierEnterId, newInterId);
                CompareSynVersion.SaveSysParams(enterIdParam);
            }
            CMessageBox.Show(Constants.SaveSuccessful);
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
