/*
 * Looks up stock for the logged-in store. On load it creates an empty result collection bound to
 * DataGridDetail and a query object whose note the search box edits. The search button hands both
 * to ClientSynRequest.GetInventoryInfos once a note has been entered, and the cancel button just
 * closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using System.Windows.Threading;
using NordeRia.Entity;
using NordeRia.Controls;
using NordeRia.Service;
using System.Collections.ObjectModel;
using System.Web;
using MessageBox = NordeRia.Controls.CMessageBox;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// InventoryCheck.xaml 的交互逻辑
    /// </summary>
    public partial class InventoryCheck : NewWindow
    {
        private ObservableCollection<inventoryinfo> m_inventoryInfoList;

        public ObservableCollection<inventoryinfo> inventoryInfoList
        {
            get { return m_inventoryInfoList; }
            set { m_inventoryInfoList = value; NotifyPropertyChanged("inventoryInfoList"); }
        }

        public tradequeryInfo queryinfo { get; set; }

        public InventoryCheck()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            inventoryInfoList = new ObservableCollection<inventoryinfo>();
            queryinfo = new tradequeryInfo();
            // The store id string must parse as an int, otherwise int.Parse throws a
            // FormatException out of the Loaded handler.
            queryinfo.storeid = int.Parse(BaseService.GetLoginStoreId());
            // NewWindow set the DataContext already on load, so it is cleared first or the note
            // box would stay bound to the null queryinfo.
            this.DataContext = null;
            this.DataContext = this;
            DataGridDetail.ItemsSource = inventoryInfoList;
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // A null or empty note stops the search with a prompt, so no request is sent for a
            // blank query.
            if (string.IsNullOrEmpty(queryinfo.note))
            {
                CMessageBox.Show("请输入货号或品名后再查询！");
                return;
            }
            // The collection passed here is the same instance set as the grid's ItemsSource on
            // load.
            ClientSynRequest.GetInventoryInfos(queryinfo,inventoryInfoList);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
