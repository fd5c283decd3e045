/*
 * Shows a progress window while local data is refreshed from the server. Window_Loaded checks for
 * a new version and sets MaxValue, then StartLoad runs UpdateServiceData on a background thread.
 * That thread fetches each data set, hands it to a separate storing thread, and advances NowValue
 * and Tips for the bound display. At the end it either opens PosMain, and PosSecondMain on a
 * second screen, or just closes, depending on the constructor flag. ShortCutCancel sets a volatile
 * flag that the paging loops check between pages.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using NordeRia.Controls;
using NordeRia.Service;
using NordeRia;
using NordeRia.Entity;
using System.Resources;
using log4net;
using Newtonsoft.Json;
using MessageBox = NordeRia.Controls.CMessageBox;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// LogLoading.xaml 的交互逻辑
    /// </summary>
    public partial class LogLoading : NewWindow
    {
        /// <summary>
        /// Upper bound of the progress bar: Window_Loaded sets it to 65 when the goods block will
        /// run and to 35 otherwise, and every percentage in Tips is NowValue divided by it.
        /// </summary>
        public virtual double MaxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; NotifyPropertyChanged("MaxValue"); }
        }

        public virtual double NowValue
        {
            get { return m_NowValue; }
            set { m_NowValue = value; NotifyPropertyChanged("NowValue"); }
        }

        public virtual string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; NotifyPropertyChanged("Tips"); }
        }

        private double m_MaxValue;
        private double m_NowValue;
        private string m_Tips = string.Empty;

        /// <summary>
        /// Set in Window_Loaded before StartLoad, then read on the worker thread to decide whether
        /// the goods block runs.
        /// </summary>
        private bool hasNewVersion;

        /// <summary>
        /// True unless the one-argument constructor passes false. When false, the goods block
        /// always runs and no PosMain is opened at the end.
        /// </summary>
        private bool isShowMainWindow = true;

        private Thread t;
        /// <summary>
        /// Volatile so the worker thread sees a cancel written on the UI thread when it next tests
        /// the loop condition.
        /// </summary>
        private volatile bool canceled;

        public LogLoading()
        {
            InitializeComponent();
        }
        public LogLoading(bool isshowmainwindow)
        {
            InitializeComponent();
            this.isShowMainWindow = isshowmainwindow;
        }
        public void StartLoad()
        {
            t = new Thread(new ThreadStart(UpdateServiceData));
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Runs on the background thread t. Each data set is pulled page by page, then handed to
        /// its own STA background thread to store, so the download continues while earlier sets are
        /// written. Only the promotion save and the goods import are waited for, by the thread that
        /// reads the promotions back and sets the goods flags. Tips and NowValue are set from this
        /// thread and reach the bound controls through NotifyPropertyChanged.
        /// </summary>
        private void UpdateServiceData()
        {
            // Read once, then parsed as int for the goods count and as long for the promotion
            // record, so it must be numeric.
            string loginstoreid = BaseService.GetLoginStoreId();
            bool isHasData = false;
            int page = 1;
            // Every paged request uses 20 rows except goods, which raise pageSize to 5000 inside
            // their loop; it is set back to 20 before categories, so later sets get 20 whether or
            // not the goods block ran.
            int pageSize = 20;
            Tips = "数据同步中..";

            // Goods, categories, multi-codes and member types are pulled only when a new version
            // was found, no main window follows or no goods are stored for this store. The
            // remaining sets are pulled on every run.
            Thread goodsImportThread = null;
            if (hasNewVersion || !isShowMainWindow || DbService.GetGoodsCount(int.Parse(loginstoreid)) == 0)
            {
                //商品信息
                List<Goods> goodsListAll = new List<Goods>();
                List<long> delList = new List<long>();
                // delList and deletesFetched go by ref into every CheckInfos call, so what one
                // page call leaves in them is seen by the next call and then by the import thread.
                bool deletesFetched = false;
                NowValue = NowValue + 3;
                do
                {
                    pageSize = 5000;
                    List<Goods> data = new List<Goods>();
                    ClientSynRequest.CheckInfos(page, pageSize, data,ref delList,ref deletesFetched);
                    // The loop ends at the first page with fewer than 5000 rows; with exactly
                    // 10000 goods a third page is still requested.
                    isHasData = data.Count >= pageSize;
                    this.Tips = "商品已传输:" + goodsListAll.Count;
                    goodsListAll.AddRange(data);
                    page++;
                    NowValue = NowValue + 0.2;
                } while (isHasData && !canceled);

                NowValue = NowValue + 3;
                // The reference is kept in goodsImportThread so the promotion thread further down
                // can wait for this import.
                goodsImportThread = new Thread(new ThreadStart(() =>
                {
                    CompareSynVersion.UpdateGoods(goodsListAll, delList);
                }));
                goodsImportThread.SetApartmentState(ApartmentState.STA);
                goodsImportThread.IsBackground = true;
                goodsImportThread.Start();

                NowValue = NowValue + 3;
                // This progress text is paced by a one-second sleep per full 1000 goods, not by
                // the import thread: 12500 goods give 12 steps shown as about 8.3%, 16.7% and so
                // on up to 100%, over about 12 seconds, and under 1000 goods the loop is skipped.
                double goodslistpage = Math.Truncate(goodsListAll.Count / (double)1000);
                for (int i = 1; i <= goodslistpage; i++)
                {
                    Thread.Sleep(1000);
                    this.Tips = "商品导入数据库,导入进度:" + Math.Round(i / goodslistpage, 3) * 100 + "%";
                }

                //商品分类
                pageSize = 20;
                page = 1;
                List<Categories> categoriesListAll = new List<Categories>();
                do
                {
                    List<Categories> data = ClientSynRequest.CheckTypes(page, pageSize);
                    // A full page of 20 requests another page; any shorter page ends the loop.
                    isHasData = data.Count == pageSize;
                    categoriesListAll.AddRange(data);
                    page++;
                } while (isHasData && !canceled);

                Thread t3 = new Thread(new ThreadStart(() =>
                {
                    CompareSynVersion.InsertCategories(categoriesListAll);
                }));
                t3.SetApartmentState(ApartmentState.STA);
                t3.IsBackground = true;
                t3.Start();

                // Each message is computed before NowValue is raised, so it shows the progress
                // reached before that step; rounding to three places and multiplying by 100 gives
                // one decimal, e.g. 30 of 65 shows about 46.2%.
                this.Tips = "商品类别同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
                NowValue = NowValue + 5;

                 //商品多码
                page = 1;
                List<Goodsmultcodes> goodsMultCodesAll = new List<Goodsmultcodes>();
                do
                {
                    List<Goodsmultcodes> data = ClientSynRequest.CheckProductMultcodes(page, pageSize);
                    isHasData = data.Count == pageSize;
                    goodsMultCodesAll.AddRange(data);
                    page++;
                } while (isHasData && !canceled);

                Thread t4 = new Thread(new ThreadStart(() =>
                {
                    CompareSynVersion.InsertGoodsMultCode(goodsMultCodesAll);
                }));
                t4.SetApartmentState(ApartmentState.STA);
                t4.IsBackground = true;
                t4.Start();

                this.Tips = "商品多码同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
                NowValue = NowValue + 5;

                //获取会员类型
                string membertype = ClientSynRequest.GetMemberTypes();
                // No save thread is started when the server returns a null or empty string.
                if(!string.IsNullOrEmpty(membertype)){
                    Sysparms param = new Sysparms(0, Constants.MEMBER_TYPE_JSON, membertype);
                    Thread t10 = new Thread(new ThreadStart(() =>
                    {
                        CompareSynVersion.SaveSysParams(param);
                    }));
                    t10.SetApartmentState(ApartmentState.STA);
                    t10.IsBackground = true;
                    t10.Start();
                }

                this.Tips = "会员类型信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
                NowValue = NowValue + 5;
            }

            //获取电子秤信息
            List<Sysparms> sysparams = ClientSynRequest.CheckElescale();
            // A null result skips the save, while an empty list is still passed on to
            // UpdateSysParams.
            if (sysparams != null)
            {
                Thread t11 = new Thread(new ThreadStart(() =>
                {
                    CompareSynVersion.UpdateSysParams(sysparams);
                }));
                t11.SetApartmentState(ApartmentState.STA);
                t11.IsBackground = true;
                t11.Start();
            }

            this.Tips = "电子秤信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue = NowValue + 5;

            //会员信息
            page = 1;
            List<memberinfo> membersAll = new List<memberinfo>();
            do
            {
                List<memberinfo> data = ClientSynRequest.CheckMembers(page, pageSize);
                isHasData = data.Count == pageSize;
                membersAll.AddRange(data);
                page++;
            } while (isHasData && !canceled);
            // Each storing thread gets the whole list its loop built; nothing waits for these
            // threads, so they may still be writing after this window closes.
            Thread t7 = new Thread(new ThreadStart(() =>
            {
                CompareSynVersion.InsertMembers(membersAll);
            }));
            t7.SetApartmentState(ApartmentState.STA);
            t7.IsBackground = true;
            t7.Start();

            this.Tips = "会员信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue = NowValue + 5;
            //收银员信息
            page = 1;
            List<Cashier> cashiersAll = new List<Cashier>();
            do
            {
                List<Cashier> data = ClientSynRequest.CheckCashier(page, pageSize);
                isHasData = data.Count == pageSize;
                cashiersAll.AddRange(data);
                page++;
            } while (isHasData && !canceled);
            Thread t8 = new Thread(new ThreadStart(() =>
            {
                CompareSynVersion.InsertCashier(cashiersAll);
            }));
            t8.SetApartmentState(ApartmentState.STA);
            t8.IsBackground = true;
            t8.Start();

            this.Tips = "收银员信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue = NowValue + 5;
            //营业员信息
            page = 1;
            List<employeeInfo> employeesAll = new List<employeeInfo>();
            do
            {
                List<employeeInfo> data = ClientSynRequest.CheckSalesUser(page, pageSize);
                isHasData = data.Count == pageSize;
                employeesAll.AddRange(data);
                page++;
            } while (isHasData && !canceled);

            Thread t9 = new Thread(new ThreadStart(() =>
            {
                CompareSynVersion.InsertSaleUsers(employeesAll);
            }));
            t9.SetApartmentState(ApartmentState.STA);
            t9.IsBackground = true;
            t9.Start();

            this.Tips = "营业员信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue = NowValue + 5;
            //硬件信息
            string hardwear = ClientSynRequest.GetHardwearInfo();
            if (!string.IsNullOrEmpty(hardwear))
            {
                Sysparms param = new Sysparms(0, Constants.HARDWEAR_INFO_JSON, hardwear);
                Thread t12 = new Thread(new ThreadStart(() =>
                {
                    CompareSynVersion.SaveSysParams(param);
                }));
                t12.SetApartmentState(ApartmentState.STA);
                t12.IsBackground = true;
                t12.Start();
            }

            this.Tips = "硬件信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue = NowValue + 5;
            //获取促销开单方式
            string promotion = ClientSynRequest.GetPromotionInfo();

            // Unlike the member type and hardware values, an empty promotion result is still
            // saved, as an empty string with the store id.
            if (string.IsNullOrEmpty(promotion))
            {
                promotion = "";
            }
            Sysparms param1 = new Sysparms(long.Parse(loginstoreid), Constants.PROMOTION_INFO_JSON, promotion);
            Thread promotionSaveThread = new Thread(new ThreadStart(() =>
            {
                CompareSynVersion.SaveSysParams(param1);
            }));
            promotionSaveThread.SetApartmentState(ApartmentState.STA);
            promotionSaveThread.IsBackground = true;
            promotionSaveThread.Start();

            NowValue = NowValue + 5;
            this.Tips = "促销信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";

            // Rebuilds the global Program.promotion and runs the two goods updates in that order
            // on one thread, once the promotion save and any goods import have finished.
            Thread t14 = new Thread(new ThreadStart(() =>
            {
                //同步促销方案到全局变量
                promotionSaveThread.Join();
                // goodsImportThread is null when the goods block was skipped, and then only the
                // promotion save is waited for.
                if (goodsImportThread != null)
                {
                    goodsImportThread.Join();
                }
                Program.promotion = BaseService.BuildPromotionInfo();
                GoodsService.UpdateGoodsFalse();
                GoodsService.UpdateGoodsTrue();
                
            }));
           
            t14.SetApartmentState(ApartmentState.STA);
            t14.IsBackground = true;
            // Nothing waits for t14, so the worker goes on to payment methods and may open PosMain
            // while t14 is still running.
            t14.Start();

            NowValue = NowValue + 5;
            this.Tips = "促销信息提取中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";

            page = 1;
            List<payMethod> payMethodAll = new List<payMethod>();
            do
            {
                List<payMethod> data = ClientSynRequest.checkPayMethod(page, pageSize);
                isHasData = data.Count == pageSize;
                payMethodAll.AddRange(data);
                page++;
            } while (isHasData && !canceled);

            Thread t6 = new Thread(new ThreadStart(() =>
            {
                CompareSynVersion.InsertPayMethods(payMethodAll);
            }));
            t6.SetApartmentState(ApartmentState.STA);
            t6.IsBackground = true;
            t6.Start();

            this.Tips = "支付信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue = NowValue + 5;
            // The bar ends exactly at MaxValue whatever the increments summed to, e.g. 40 without
            // the goods block against a MaxValue of 35.
            NowValue = this.MaxValue;
            this.Tips = "同步完成..";

            // A cancel that arrives after the last page still keeps the till screen from opening;
            // this window is closed in either case.
            if (isShowMainWindow && !canceled)
            {
                // WPF windows must be created and shown on the UI thread, so PosMain and
                // PosSecondMain are built through the Dispatcher rather than on this worker.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Program.main = new PosMain();
                    Program.main.Show();
                    Screen[] screens = Screen.AllScreens;
                    // The second screen window opens only when more than one display is attached
                    // and the OtherScreen setting is the string "1".
                    if (screens.Length > 1 && Program.SysParainfo.OtherScreen == "1")
                    {
                        Program.WindowPosSecondMain = new PosSecondMain();
                        Program.WindowPosSecondMain.Show();
                    }
                }));
            }
            // Queued after the PosMain action at the same priority, so the till screen is shown
            // before this window closes.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }));
        }

        /// <summary>
        /// Stops the loading thread's paging and keeps it from opening the till screen. Store threads
        /// it already started keep running. When this window was meant to open the till screen,
        /// cancelling returns to MainWindow instead.
        /// </summary>
        public void ShortCutCancel()
        {
            // canceled is set only if StartLoad has created the worker; each paging loop then
            // exits after its current page, but the non-paged steps and the storing threads still
            // run.
            if (t != null)
            {
                canceled = true;
            }
            if (isShowMainWindow)
            {
                Program.WindowLogin = new MainWindow();
                Program.WindowLogin.Show();
            }
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Tips = Constants.PleaseHoldingTips;
            // Runs on the UI thread before the worker starts, so hasNewVersion is settled by the
            // time UpdateServiceData reads it.
            hasNewVersion = ClientSynRequest.CheckHasNewVersion();
            //是否有新应用
            string loginstoreid = BaseService.GetLoginStoreId();
            // 65 and 35 are the progress totals for a run with and without the goods block, so
            // this condition has to match the one in UpdateServiceData.
            if (hasNewVersion || !isShowMainWindow || DbService.GetGoodsCount(int.Parse(loginstoreid)) == 0)
            {
                MaxValue = 65;
            }
            else
            {
                MaxValue = 35;
            }

            this.StartLoad();
        }
    }
}
