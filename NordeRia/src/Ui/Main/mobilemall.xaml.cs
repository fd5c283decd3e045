/*
 * Lists mini-program mall orders for the logged-in store, lets the cashier switch between pending
 * and settled orders, and acts on the selected order through shortcut methods. Window_Loaded
 * builds the status codes and query, then QueryMallOrder fetches into SellInfoList and selects its
 * first order. Selecting an order binds its goods into SellInfoRelaList with row numbers. F12
 * settles the order and drops it from the list, F8 sets it back to pending, F9 prints it, and
 * ShowDetail opens it in MobileMallOrder. posstatus is the filter each query sends.
 */
namespace NordeRia.Ui.Main
{
    using NordeRia.Controls;
    using NordeRia.Entity;
    using NordeRia.Service;
    using NordeRia.Ui;
    using log4net;
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using ZXing;

    /// <summary>
    /// 小程序订单管理
    /// </summary>
    public partial class MobileMall : NewWindow
    {
        #region private var

        private string m_Tips;              //提示

        /// <summary>
        /// Orders from the last query; this collection object is created once on load and then
        /// handed to every query, so bindings to it stay attached.
        /// </summary>
        private ObservableCollection<MallOrder> m_SellInfoList;
        private MallOrder m_SellInfo;

        /// <summary>
        /// Goods of the selected order; BindDetail points this at the order's own goodsList, so row
        /// numbers written here land on that order's items.
        /// </summary>
        private ObservableCollection<MallOrderGoods> m_SellInfoRelaList;

        private MallOrderQueryInfo m_queryinfo;

        /// <summary>
        /// Last button clicked inside the layout root, or btn1 after load; any button sets it, not
        /// only the two status buttons.
        /// </summary>
        private Button CurBtn;

        #endregion

        #region public var

        /// <summary>
        /// Status filter codes as decimal strings of SellInfoStatus values; posstatus holds
        /// whichever code the next query sends.
        /// </summary>
        public string pendingStatus;
        public string settledStatus;
        public string posstatus;

        public string Tips
        {
            get { return m_Tips; }
            set
            {
                m_Tips = value;
                NotifyPropertyChanged("Tips");
            }
        }

        public ObservableCollection<MallOrder> SellInfoList
        {
            get { return m_SellInfoList; }
            set
            {
                m_SellInfoList = value;
                NotifyPropertyChanged("SellInfoList");
            }
        }

        public MallOrder SellInfo
        {
            get { return m_SellInfo; }
            set
            {
                m_SellInfo = value;
                NotifyPropertyChanged("SellInfo");
            }
        }

        public ObservableCollection<MallOrderGoods> SellInfoRelaList
        {
            get { return m_SellInfoRelaList; }
            set
            {
                m_SellInfoRelaList = value;
                NotifyPropertyChanged("SellInfoRelaList");
            }
        }

        public MallOrderQueryInfo queryinfo
        {
            get { return m_queryinfo; }
            set
            {
                m_queryinfo = value;
                NotifyPropertyChanged("queryinfo");
            }
        }

        public System.Windows.Media.Brush SelectedBtnColor =
            new SolidColorBrush(System.Windows.Media.Color.FromRgb(20, 87, 157));

        public System.Windows.Media.Brush NormalBtnColor =
            new SolidColorBrush(System.Windows.Media.Color.FromRgb(170, 170, 170));

        #endregion

        public MobileMall()
        {
            InitializeComponent();
        }

        #region window event

        /// <summary>
        /// 单据查询窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The enum is cast to int before ToString so the string carries the number, not the
            // member name.
            pendingStatus = ((int)Enumerations.SellInfoStatus.CHECKOUT).ToString();
            settledStatus = ((int)Enumerations.SellInfoStatus.SETTLEMENT).ToString();
            posstatus = pendingStatus;
            SellInfoList = new ObservableCollection<MallOrder>();
            SellInfoRelaList = new ObservableCollection<MallOrderGoods>();
            queryinfo = new MallOrderQueryInfo();
            queryinfo.storeaccount = BaseService.GetLoginAccount();
            // The store code is looked up by converting the login store id to an int.
            queryinfo.Storecode = BaseService.GetStoreCode(Convert.ToInt32(BaseService.GetLoginStoreId()));
            // Default range is the last day up to load time: loaded at 09:30, it queries from
            // 09:30 the day before to 09:30 now. AddDays(0) leaves the time unchanged.
            queryinfo.maxdate = DateTime.Now.AddDays(0).ToString("yyyy-MM-dd HH:mm:ss");
            queryinfo.mindate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");

            this.DataContext = this;
            QueryMallOrder();
            // The window opens on pending orders, so btn1 is marked as the current button to
            // match.
            CurBtn = btn1;
            Tips = Constants.MobileMallTips;
        }
        #endregion

        #region control event

        private void LayoutRoot_Click(Object sender, RoutedEventArgs e)
        {
            // OriginalSource is read because the handler sits on the layout root and receives
            // clicks routed up from every button inside it; sources that are not buttons are
            // ignored.
            Button button = e.OriginalSource as Button;
            if (button == null)
                return;
            var name = button.Name;
            CurBtn = button;

            // Only btn1 (pending) and btn2 (settled) change the filter and query again; other
            // buttons only update CurBtn.
            if (name == "btn1")
            {
                posstatus = pendingStatus;
                QueryMallOrder();
            }
            if (name == "btn2")
            {
                posstatus = settledStatus;
                QueryMallOrder();
            }
        }

        /// <summary>
        /// 查看详细信息
        /// </summary>
        public void ShortCutOrderCheck()
        {
            ShowDetail();
        }
        private void QueryMallOrder()
        {
            // The goods list is emptied before each query so lines from the earlier selection do
            // not stay on screen.
            SellInfoRelaList = new ObservableCollection<MallOrderGoods>();
            // No return value is used: SellInfoList is passed in and read right after, so the
            // results reach the grid through that shared collection.
            ClientSynRequest.GetMallOrder(posstatus, queryinfo, SellInfoList);
            if (SellInfoList.Count > 0)
            {
                // The first order becomes the selection; when there are none, SellInfo keeps its
                // earlier value and only the goods list is emptied.
                SellInfo = SellInfoList[0];
            }
            else
            {
                SellInfoRelaList = new ObservableCollection<MallOrderGoods>();
            }
        }

        private void ShowDetail()
        {
            // Nothing opens without a selected order; the detail window is shown non-modally and
            // gets the same MallOrder object, not a copy.
            if (SellInfo != null)
            {
                MobileMallOrder mobileMallOrder = new MobileMallOrder();
                mobileMallOrder.MallOrder = SellInfo;
                mobileMallOrder.Show();
            }
        }

        /// <summary>
        /// 绑定明细列表
        /// </summary>
        private void BindDetail()
        {
            // SellInfo must not be null; the caller checks this. Rows are numbered from 1, so
            // three goods get 1, 2 and 3.
            SellInfoRelaList = SellInfo.goodsList;
            for (int i = 0; i < SellInfoRelaList.Count; i++)
            {
                SellInfoRelaList[i].rowno = i + 1;
            }
        }

        /// <summary>
        /// 订单列表选择处理
        /// </summary>
        /// <param name="sender">1</param>
        /// <param name="e">2</param>
        private void DataGridPayment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts on SellInfo rather than on the event arguments.
            if (SellInfo != null)
            {
                BindDetail();
            }
        }

        /// <summary>
        /// 检索单头列表按钮处理
        /// </summary>
        /// <param name="sender">1</param>
        /// <param name="e">2</param>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            QueryMallOrder();
        }
        #endregion

        #region interface function

        /// <summary>
        /// F9打印按钮处理
        /// </summary>
        public void ShortCutDel1()
        {
            // Printing needs a non-empty list and a selected order.
            if (SellInfoList.Count > 0 && SellInfo != null)
            {
                LptControl.PrintMallOrderInfo(SellInfo);
            }
        }

        /// <summary>
        /// F8恢复待处理状态
        /// </summary>
        public void ShortCutAdd1()
        {
            if (SellInfoList.Count > 0 && SellInfo != null)
            {
                // The local status changes only after the server update succeeds, and the order
                // stays in the current list either way.
                if (ClientSynRequest.UpdateMallOrderStatus(SellInfo.orderno, (int)Enumerations.SellInfoStatus.CHECKOUT))
                {
                    SellInfo.posstatus = ((int)Enumerations.SellInfoStatus.CHECKOUT).ToString();
                }
            }
        }

        /// <summary>
        /// F12确定处理
        /// </summary>
        public void ShortCutOK()
        { 
            if (SellInfo!=null)
            {
                // On success the order leaves the current list and the first remaining order is
                // selected. If none remain, the goods list is replaced by an empty one, because no
                // new selection will rebind it.
                if (ClientSynRequest.UpdateMallOrderStatus(SellInfo.orderno, (int)Enumerations.SellInfoStatus.SETTLEMENT))
                {
                    CMessageBox.Show(Constants.SaveSuccessful);
                    SellInfoList.Remove(SellInfo);
                    if (SellInfoList.Count>0)
                    {
                        SellInfo = SellInfoList[0];
                    }
                    else
                    {
                        SellInfoRelaList = new ObservableCollection<MallOrderGoods>();
                    }
                }
                else
                {
                    // On failure the order stays listed and selected.
                    CMessageBox.Show(Constants.UpdateMallOrderFalse);
                }
            }
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender">1</param>
        /// <param name="e">2</param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

    }
}
