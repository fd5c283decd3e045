/*
 * Shows one mall order's goods in a detail window and can print the order. The caller must set
 * MallOrder before showing the window, because Window_Loaded reads its goodsList, numbers the rows
 * from 1 and then binds the window to itself.
 */
namespace NordeRia.Ui.Main
{
    using System.Collections.ObjectModel;
    using System.Windows;

    using NordeRia.Controls;
    using NordeRia.Entity;
    using NordeRia.Service;

    using log4net;

    /// <summary>
    /// 小程序订单详情
    /// </summary>
    public partial class MobileMallOrder 
    {
        private MallOrder mallOrder;

        public MallOrder MallOrder
        {
            get { return mallOrder; }
            set
            {
                mallOrder = value;
                NotifyPropertyChanged("MallOrder");
            }
        }

        private ObservableCollection<MallOrderGoods> m_SellInfoRelaList;

        public ObservableCollection<MallOrderGoods> SellInfoRelaList
        {
            get { return m_SellInfoRelaList; }
            set
            {
                m_SellInfoRelaList = value;
                NotifyPropertyChanged("SellInfoRelaList");
            }
        }
        public MobileMallOrder()
        {
            InitializeComponent();
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // MallOrder must be set by now; a null goodsList is allowed and only skips numbering.
            // The list is the order's own, so rowno changes show on that order's items.
            SellInfoRelaList = MallOrder.goodsList;
            if (SellInfoRelaList!=null)
            {
                for (int i = 0; i < SellInfoRelaList.Count; i++)
                {
                    SellInfoRelaList[i].rowno = i + 1;
                }
            }
            
            // The window binds to its own properties once the goods list is assigned.
            DataContext = this;
        }
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            LptControl.PrintMallOrderInfo(MallOrder);
        }

        /// <summary>
        /// 取消按钮处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
