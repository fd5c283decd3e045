/*
 * Lists the suspended bills of the login store and the sale lines of the selected bill, and lets
 * the user delete a bill or recall it into the main sale window. Window_Loaded creates both
 * collections and binds the grids before BindBillNoGrid runs. Selecting a bill row triggers
 * SuspendBillNo_SelectionChanged, which refills SaleFlowslist. Deleting and recalling both remove
 * the bill header and its sale lines by Billno, then ask Program.main to reload its suspended-bill
 * display.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Controls;


namespace NordeRia.Ui.Main
{
    /// <summary>
    /// SuspendBill.xaml 的交互逻辑
    /// </summary>
    public partial class SuspendBill : NewWindow
    {
        public ObservableCollection<Billinfo> Billinfolist
        {
            get;
            set;
        }

        public ObservableCollection<SaleFlows> SaleFlowslist
        {
            get;
            set;
        }

        public SuspendBill()
        {


            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The collections are created here rather than in the constructor, so they stay null
            // until the window has loaded.
            this.Billinfolist = new ObservableCollection<Entity.Billinfo>();
            this.SaleFlowslist = new ObservableCollection<Entity.SaleFlows>();
            this.DataContext = this;
            SuspendBillNo.ItemsSource = this.Billinfolist;
            SuspendBillDetail.ItemsSource = this.SaleFlowslist;
            BindBillNoGrid();
        }

        private void BindBillNoGrid()
        {
            string storeid = BaseService.GetLoginStoreId();
            // The store id is held as text. A non-numeric id makes Convert.ToInt32 throw.
            DbService.GetBillInfo(Convert.ToInt32(storeid), this.Billinfolist);
            // Selecting row 0 fires SelectionChanged, which loads that bill's lines. When the grid
            // is empty, or a row is already selected, the detail list is cleared instead.
            if (SuspendBillNo.Items.Count > 0 && SuspendBillNo.SelectedIndex < 0)
                SuspendBillNo.SelectedIndex = 0;
            else
                SaleFlowslist.Clear();
        }

        #region---------------快捷键定义------------------
        /// <summary>
        /// 快捷键删除
        /// </summary>
        public void ShortCutDel()
        {
            if (SuspendBillNo.Items != null && SuspendBillNo.SelectedItem != null)
            {
                Billinfo info = SuspendBillNo.SelectedItem as Billinfo;
                string str = "是否要删除所选挂单号[" + info.Billno + "]？";
                CMessageBoxResult result = CMessageBox.Show(str, "提示", CMessageBoxButton.YesNO);
                if (result == CMessageBoxResult.Yes)
                {
                    DbService.DeleteBillInfo(info.Billno);
                    DbService.DeleteSaleInfo(info.Billno);
                    CMessageBox.Show("删除成功！");
                    // Rebinding reselects the first remaining bill, or clears the details when
                    // none is left.
                    BindBillNoGrid();
                    //主界面重新加载挂单
                    Program.main.ReloadSuspendBill();
                }
            }
        }
        #endregion

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (SuspendBillNo.Items != null && SuspendBillNo.SelectedItem != null)
            {
                Billinfo info = SuspendBillNo.SelectedItem as Billinfo;
                // The lines are read again here, so they match the selected bill even if the
                // detail list was cleared.
                DbService.GetSaleInfo(info.Billno, SaleFlowslist);
                foreach (SaleFlows sale in SaleFlowslist)
                {
                    BillItems it = new BillItems(sale);
                    Program.main.MBillItemsList.Add(it);
                    Program.main.AddBillItems(it);
                    //计算总价
                    Program.main.CalculateTotalPrice();
                    if (Program.main.CurrentBillItem != null)
                        Program.main.CurrentBillItem.IsSelected = false;
                    Program.main.CurrentBillItem = it;
                    Program.main.CurrentBillItem.IsSelected = true;
                }
                // 挂单只存了会员号，取回完整会员（含等级）再挂到单上
                if (!string.IsNullOrEmpty(info.membercode))
                {
                    memberinfo recalled = new memberinfo();
                    // The main window's member is replaced only when the lookup returns true. A
                    // failed lookup keeps whatever member was already there.
                    if (ClientSynRequest.GetMemberinfo(info.membercode, recalled))
                    {
                        Program.main.meminfo = recalled;
                    }
                }
                //删除挂单
                DbService.DeleteBillInfo(info.Billno);
                DbService.DeleteSaleInfo(info.Billno);
                //主界面重新加载挂单
                Program.main.ReloadSuspendBill();
                this.Close();
            }
        }

        /// <summary>
        /// 选择挂单号进行单据查询
        /// </summary>
        private void SuspendBillNo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SuspendBillNo.SelectedItem != null)
            {
                try
                {
                    Billinfo info = SuspendBillNo.SelectedItem as Billinfo;
                    if (info != null)
                    {
                        DbService.GetSaleInfo(info.Billno, SaleFlowslist);
                    }
                }
                catch (Exception ex)
                {
                    // On a read error the detail grid is emptied rather than left showing the
                    // previous bill's lines.
                    SaleFlowslist.Clear();
                    CMessageBox.Show("读取挂单明细出错：" + ex.Message);
                }
            }
        }

    }
}
