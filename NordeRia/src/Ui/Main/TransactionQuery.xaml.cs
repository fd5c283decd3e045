/*
 * Queries the logged-in user's sales: one grid shows the receipts, and the other lists show the
 * related lines and payment details of the selected receipt. Window_Loaded sets a default range of
 * the last 24 hours on queryinfo and runs the first search. The step shortcuts move through
 * receipts by treating queryinfo.note as a number. The print shortcut sends the selected receipt,
 * with its loaded lists, to LptControl. Every search fills the same SellInfoList through
 * DbService.GetPaymentInfo, and selecting a row reloads both detail lists.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Controls;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// TransactionQuery.xaml 的交互逻辑
    /// </summary>
    public partial class TransactionQuery : NewWindow
    {
        public ObservableCollection<SellInfo> SellInfoList
        {
            get;
            set;
        }

        public ObservableCollection<SellInfoRela> SellInfoRelaList
        {
            get;
            set;
        }

        public ObservableCollection<PaymentDetail> PaymentDetailList
        {
            get;
            set;
        }

        public tradequeryInfo queryinfo
        {
            get;
            set;
        }

        public TransactionQuery()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SellInfoList = new ObservableCollection<SellInfo>();
            this.SellInfoRelaList = new ObservableCollection<SellInfoRela>();
            this.PaymentDetailList = new ObservableCollection<PaymentDetail>();
            queryinfo = new tradequeryInfo();
            // int.Parse throws if the login user id is empty or not numeric, which stops the rest
            // of loading.
            queryinfo.userid = int.Parse(BaseService.GetLoginUserId());
            // The range runs from exactly one day before now up to now. For example, loading at 2
            // p.m. covers 2 p.m. yesterday to 2 p.m. today, both written as yyyy-MM-dd HH:mm:ss
            // text.
            queryinfo.maxdate = DateTime.Now.AddDays(+0).ToString("yyyy-MM-dd HH:mm:ss");
            queryinfo.mindate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
            
            //NewWindow已在加载时设过DataContext，先清空才能让绑定重新取到queryinfo等
            this.DataContext = null;
            this.DataContext = this;

            this.DataGirdPayment.ItemsSource = this.SellInfoList;
            this.DataGridDetail.ItemsSource = this.SellInfoRelaList;
            BindGrid();
        }

        private void BindGrid()
        {
            DbService.GetPaymentInfo(null, SellInfoList, queryinfo,true);
            if (SellInfoList.Count > 0)
            {
                // The first result's note becomes the starting point for the step shortcuts.
                queryinfo.note = SellInfoList[0].note;
            }
            // Selecting index 0 fires DataGirdPayment_SelectionChanged, which loads that receipt's
            // detail lists.
            DataGirdPayment.SelectedIndex = 0;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 选择单据查询
        /// </summary>
        private void DataGirdPayment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataGirdPayment.SelectedItem != null)
            {
                try
                {
                    SellInfo sell = DataGirdPayment.SelectedItem as SellInfo;
                    if (sell != null)
                    {
                        // Both detail lists are keyed by the receipt Id as text.
                        DbService.GetPaymentRelaInfo(sell.Id.ToString(), SellInfoRelaList);
                        DbService.GetPaymentDetailInfo(sell.Id.ToString(), PaymentDetailList);
                    }
                }
                catch (Exception ex)
                {
                    SellInfoRelaList.Clear();
                    PaymentDetailList.Clear();
                    CMessageBox.Show("读取单据明细出错：" + ex.Message);
                }
            }
            else
            {
                SellInfoRelaList.Clear();
                PaymentDetailList.Clear();
            }
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            // Unlike BindGrid, this search does not update queryinfo.note, so the step shortcuts
            // still start from the note it held before.
            DbService.GetPaymentInfo(null, SellInfoList, queryinfo,true);
            DataGirdPayment.SelectedIndex = 0;
        }

        #region---------------快捷键定义------------------
        /// <summary>
        /// 快捷键往前查一单
        /// </summary>
        public void ShortCutDel1()
        {
            if (!string.IsNullOrEmpty(queryinfo.note))
            {
                try
                {
                    // The length is kept so the result is zero-padded back to the same width:
                    // "00123" becomes "00124". PadLeft never truncates, so "999" becomes "1000".
                    int len = queryinfo.note.Length;
                    // A note that is not a whole number, or that overflows long, throws here
                    // before anything has changed, and the empty catch then makes the shortcut do
                    // nothing.
                    long next = long.Parse(queryinfo.note) + 1;
                    queryinfo.note = next.ToString().PadLeft(len, '0');
                    // Both dates are emptied, so the earlier range is not sent along with the new
                    // note.
                    queryinfo.maxdate = string.Empty;
                    queryinfo.mindate = string.Empty;
                    DbService.GetPaymentInfo(null, SellInfoList, queryinfo, true);
                    DataGirdPayment.SelectedIndex = 0;
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 快捷键往后查一单
        /// </summary>
        public void ShortCutAdd1()
        {
            if (!string.IsNullOrEmpty(queryinfo.note))
            {
                try
                {
                    int len = queryinfo.note.Length;
                    // This mirrors ShortCutDel1 but subtracts one: "00124" becomes "00123", and
                    // "0" becomes "-1".
                    long previous = long.Parse(queryinfo.note) - 1;
                    queryinfo.note = previous.ToString().PadLeft(len, '0');
                    queryinfo.maxdate = string.Empty;
                    queryinfo.mindate = string.Empty;
                    DbService.GetPaymentInfo(null, SellInfoList, queryinfo, true);
                    DataGirdPayment.SelectedIndex = 0;
                }
                catch
                {

                }
            }
        }


        /// <summary>
        /// 快捷键打印
        /// </summary>
        public void ShortCutRPrint()
        {
            if (DataGirdPayment.SelectedItem != null)
            {
                try
                {
                    SellInfo sell = DataGirdPayment.SelectedItem as SellInfo;
                    if (sell != null)
                    {
                        // ToList passes copies of the lists as they were last loaded for the
                        // selected row. Any printing error is swallowed by the empty catch.
                        LptControl.PrintPaymentInfo(sell, PaymentDetailList.ToList(), SellInfoRelaList.ToList(),true,false,"","");
                    }
                }
                catch
                {

                }
            }
        }
        #endregion

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
