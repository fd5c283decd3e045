/*
 * Full-screen loading window that applies server-supplied schema updates and then, on a background
 * thread, pages data from the server and hands each batch to its own background STA thread for
 * local storage. Progress is shown through the bound MaxValue, NowValue and Tips. Window_Loaded
 * must run first: it sets hasNewVersion and MaxValue, runs the SQL upgrades, then calls StartLoad.
 * Goods, categories, multi-codes and member types sync only on a new version, a run without the
 * main window, or an empty local goods table. At the end the main window opens on the UI thread
 * and this window closes.
 */
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Utils;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Forms;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// LogLoading1.xaml 的交互逻辑
    /// </summary>
    public partial class LogLoading1 : NewWindow
    {
        /// <summary>
        /// Denominator for every percentage in Tips and the bound progress maximum. Window_Loaded
        /// sets it to 65 or 35 before loading starts.
        /// </summary>
        private double m_MaxValue;
        private double m_NowValue;
        /// <summary>
        /// Set in Window_Loaded on the UI thread before StartLoad, then read on the loader thread
        /// to decide whether the full goods sync runs.
        /// </summary>
        bool hasNewVersion = false;
        Thread t;
        /// <summary>
        /// Volatile so that a write from ShortCutCancel on the UI thread is seen by the paging
        /// loops on the loader thread. Each loop stops after its current page, but later steps
        /// still run. Only the opening of the main window is skipped.
        /// </summary>
        private volatile bool canceled;

        /// <summary>
        /// Setters raise NotifyPropertyChanged on the thread that assigns them, and
        /// UpdateServiceData assigns NowValue and Tips from the loader thread.
        /// </summary>
        public virtual double MaxValue
        {
            get { return this.m_MaxValue; }
            set
            {
                this.m_MaxValue = value;
                this.NotifyPropertyChanged("MaxValue");
            }
        }

        public virtual double NowValue
        {
            get { return this.m_NowValue; }
            set
            {
                this.m_NowValue = value;
                this.NotifyPropertyChanged("NowValue");
            }
        }

        public virtual string Tips
        {
            get { return this.m_Tips; }
            set
            {
                this.m_Tips = value;
                this.NotifyPropertyChanged("Tips");
            }
        }
        private String m_Tips = String.Empty;

        /// <summary>
        /// True by default. When false, the full goods sync is forced, no PosMain is opened at the
        /// end, and ShortCutCancel does not reopen the login window.
        /// </summary>
        private bool isShowMainWindow = true;
        public LogLoading1()
        {
            InitializeComponent();
            // The logo and system name replace the XAML defaults only when OEMService returns
            // non-blank values.
            if (!String.IsNullOrWhiteSpace(OEMService.LogoImage))
            {
                this.logImage.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(OEMService.LogoImage, System.UriKind.RelativeOrAbsolute));
            }
            if (!String.IsNullOrWhiteSpace(OEMService.SystemName))
            {
                this.logText.Text = OEMService.SystemName;
            }
        }
        /// <summary>
        /// This overload skips the logo and name customisation and only records whether the main
        /// window should open afterwards.
        /// </summary>
        public LogLoading1(bool isshowmainwindow)
        {
            InitializeComponent();
            this.isShowMainWindow = isshowmainwindow;
        }
        /// <summary>
        /// 启动数据加载
        /// </summary>
        public void StartLoad()
        {
            // As a background thread it does not keep the process alive once the foreground
            // threads end.
            t = new Thread(new ThreadStart(UpdateServiceData));
            t.IsBackground = true;
            t.Start();
        }
        private void UpdateServiceData()
        {
            #region 同步一开始就开启界面
            // The store id is later parsed with int.Parse and long.Parse, so a non-numeric id
            // throws on the loader thread.
            String storeId = BaseService.GetLoginStoreId();
            bool isHasData = false;
            int pageNumber = 1;
            int pageSize = 20;
            Tips = "数据同步中..";
            #region 商品信息同步

            Thread goodsImportThread = null;
            // Same condition Window_Loaded used to choose MaxValue 65. The larger maximum leaves
            // room for the extra steps in this block.
            if (hasNewVersion || !isShowMainWindow || DbService.GetGoodsCount(int.Parse(storeId)) == 0)
            {
                //获取全部商品
                List<Goods> goodsListAll = new List<Goods>();
                List<long> delList = new List<long>();
                bool hasdel = false;
                NowValue += 3;
                // Goods use pages of 5000. For example, 12000 goods take three requests (5000,
                // 5000, 2000), and the short last page ends the loop. delList and hasdel are
                // passed by ref, so CheckInfos can update them on every page.
                do
                {
                    pageSize = 5000;
                    List<Goods> listdata = new List<Goods>();
                    ClientSynRequest.CheckInfos(pageNumber, pageSize, listdata, ref delList, ref hasdel);
                    isHasData = listdata.Count >= pageSize;
                    // The count is read before this page is appended, so the text trails the real
                    // total by one page.
                    Tips = "商品已传输:" + goodsListAll.Count;
                    goodsListAll.AddRange(listdata);
                    pageNumber++;
                    NowValue += 0.2;
                } while (isHasData && !canceled);
                NowValue += 3;
                // Declared outside the block so the promotion thread can join it later. It stays
                // null when this block is skipped.
                goodsImportThread = new Thread(() => { CompareSynVersion.UpdateGoods(goodsListAll, delList); });
                goodsImportThread.SetApartmentState(ApartmentState.STA);
                goodsImportThread.IsBackground = true;
                goodsImportThread.Start();
                NowValue += 3;
                //导入数据完成后再执行关闭
                int loadgoods = goodsListAll.Count / 1000;
                for (var i = 1; i <= loadgoods; i++)
                {
                    Thread.Sleep(1000);
                    Tips = "商品导入数据库,导入进度:" + (Math.Round(i / (double)loadgoods, 3) * 100) + "%";
                }
                // Every later paged call uses 20 rows per page.
                pageSize = 20;
                pageNumber = 1;

                //分类信息同步
                List<Categories> categoriesListAll = new List<Categories>();
                do
                {
                    List<Categories> listdata = ClientSynRequest.CheckTypes(pageNumber, pageSize);
                    // A full page of 20 asks for the next one. A total that is an exact multiple
                    // of 20 therefore ends with one extra, empty request.
                    isHasData = listdata.Count == pageSize;
                    categoriesListAll.AddRange(listdata);
                    pageNumber++;
                } while (isHasData && !canceled);
                Thread thread1 = new Thread(() => { CompareSynVersion.InsertCategories(categoriesListAll); });
                thread1.SetApartmentState(ApartmentState.STA);
                thread1.IsBackground = true;
                thread1.Start();
                // The percentage uses NowValue before this step's increment. For example, 20 of 65
                // gives Math.Round(0.3077, 3) = 0.308, shown as about 30.8%.
                Tips = "商品类别同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
                NowValue += 5;

                //商品多码信息同步
                pageNumber = 1;
                List<Goodsmultcodes> goodsMultCodesAll = new List<Goodsmultcodes>();
                do
                {
                    List<Goodsmultcodes> listdata = ClientSynRequest.CheckProductMultcodes(pageNumber, pageSize);
                    isHasData = listdata.Count == pageSize;
                    goodsMultCodesAll.AddRange(listdata);
                    pageNumber++;
                } while (isHasData && !canceled);
                Thread thread2 = new Thread(() => { CompareSynVersion.InsertGoodsMultCode(goodsMultCodesAll); });
                thread2.SetApartmentState(ApartmentState.STA);
                thread2.IsBackground = true;
                thread2.Start();
                Tips = "商品多码同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
                NowValue += 5;

                //会员类型信息同步
                String memberTypesInfo = ClientSynRequest.GetMemberTypes();
                // Member types are saved under store id 0, and only when the response is
                // non-empty. An empty response skips the save.
                if (!String.IsNullOrEmpty(memberTypesInfo))
                {
                    Sysparms sysparms = new Sysparms(0, Constants.MEMBER_TYPE_JSON, memberTypesInfo);
                    Thread thread3 = new Thread(() => { CompareSynVersion.SaveSysParams(sysparms); });
                    thread3.SetApartmentState(ApartmentState.STA);
                    thread3.IsBackground = true;
                    thread3.Start();
                }
                Tips = "会员类型信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
                NowValue += 5;
            }
            #endregion


            //电子秤信息
            List<Sysparms> sysparams = ClientSynRequest.CheckElescale();
            // Runs on every load, whether or not the goods block ran.
            if (sysparams != null)
            {
                Thread thread4 = new Thread(() => { CompareSynVersion.UpdateSysParams(sysparams); });
                thread4.SetApartmentState(ApartmentState.STA);
                thread4.IsBackground = true;
                thread4.Start();
            }
            Tips = "电子秤信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue += 5;

            #region 会员信息数据同步
            // pageSize is 20 on both paths here: either its initial value or the reset after the
            // goods block.
            pageNumber = 1;
            List<memberinfo> membersAll = new List<memberinfo>();
            do
            {
                List<memberinfo> listdata = ClientSynRequest.CheckMembers(pageNumber, pageSize);
                isHasData = listdata.Count == pageSize;
                membersAll.AddRange(listdata);
                pageNumber++;
            } while (isHasData && !canceled);
            // No one joins this writer thread, so loading continues while the write is still
            // going. Only the promotion step waits for its inputs.
            Thread thread5 = new Thread(() => { CompareSynVersion.InsertMembers(membersAll); });
            thread5.SetApartmentState(ApartmentState.STA);
            thread5.IsBackground = true;
            thread5.Start();
            Tips = "会员信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue += 5;

            #endregion

            #region 收银员信息数据同步
            pageNumber = 1;
            List<Cashier> cashiersAll = new List<Cashier>();
            do
            {
                List<Cashier> listdata = ClientSynRequest.CheckCashier(pageNumber, pageSize);
                isHasData = listdata.Count == pageSize;
                cashiersAll.AddRange(listdata);
                pageNumber++;
            } while (isHasData && !canceled);
            Thread thread6 = new Thread(() => { CompareSynVersion.InsertCashier(cashiersAll); });
            thread6.SetApartmentState(ApartmentState.STA);
            thread6.IsBackground = true;
            thread6.Start();
            Tips = "收银员信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue += 5;
            #endregion

            #region 商品信息营业员信息数据同步
            pageNumber = 1;
            List<employeeInfo> employeesAll = new List<employeeInfo>();
            do
            {
                List<employeeInfo> listdata = ClientSynRequest.CheckSalesUser(pageNumber, pageSize);
                isHasData = listdata.Count == pageSize;
                employeesAll.AddRange(listdata);
                pageNumber++;
            } while (isHasData && !canceled);
            Thread thread7 = new Thread(() => { CompareSynVersion.InsertSaleUsers(employeesAll); });
            thread7.SetApartmentState(ApartmentState.STA);
            thread7.IsBackground = true;
            thread7.Start();
            Tips = "营业员信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue += 5;
            #endregion

            #region 硬件信息

            String hardwearInfo = ClientSynRequest.GetHardwearInfo();
            if (!String.IsNullOrEmpty(hardwearInfo))
            {
                Sysparms sysparms = new Sysparms(0, Constants.HARDWEAR_INFO_JSON, hardwearInfo);
                Thread thread8 = new Thread(() => { CompareSynVersion.SaveSysParams(sysparms); });
                thread8.SetApartmentState(ApartmentState.STA);
                thread8.IsBackground = true;
                thread8.Start();
            }
            Tips = "硬件信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue += 5;

            #endregion

            #region 促销数据
            String promotionInfo = ClientSynRequest.GetPromotionInfo();
            // Unlike member types and hardware info, promotion data is always saved, as an empty
            // string when none came back. It is stored under the real store id rather than 0.
            if (String.IsNullOrEmpty(promotionInfo))
            {
                promotionInfo = "";
            }
            Sysparms sysparms1 = new Sysparms(long.Parse(storeId), Constants.PROMOTION_INFO_JSON, promotionInfo);
            Thread promotionSaveThread = new Thread(() => { CompareSynVersion.SaveSysParams(sysparms1); });
            promotionSaveThread.SetApartmentState(ApartmentState.STA);
            promotionSaveThread.IsBackground = true;
            promotionSaveThread.Start();
            NowValue += 5;
            Tips = "促销信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            // Joins the promotion save and, if it started, the goods import, so BuildPromotionInfo
            // runs only after both writes finish. The flags are cleared before the promoted ones
            // are set, so goods no longer in a promotion end up false.
            Thread thread10 = new Thread(() =>
            {
                //促销数据构建 提取前台直接可用数据
                promotionSaveThread.Join();
                if (goodsImportThread != null)
                {
                    goodsImportThread.Join();
                }
                Program.promotion = BaseService.BuildPromotionInfo();
                //初始化前台促销状态，等信息促销完成后用它改变is_promotion标志
                GoodsService.UpdateGoodsFalse();
                //获取前台商品促销状态
                GoodsService.UpdateGoodsTrue();
            });
            thread10.SetApartmentState(ApartmentState.STA);
            thread10.IsBackground = true;
            thread10.Start();
            NowValue += 5;
            Tips = "促销信息提取中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            #endregion

            #region 激活terminal
            // There are three cases. If both values are blank, the terminal is activated when
            // store id, app id and key exist. If both are present, a check-in refreshes the key.
            // If only one is present, nothing runs and no progress is added.
            String terminalsn = BaseService.GetWoSaiTerminalSN(long.Parse(storeId));
            String terminalkey = BaseService.GetWoSaiTerminalKey(long.Parse(storeId));
            if (String.IsNullOrWhiteSpace(terminalsn) && String.IsNullOrWhiteSpace(terminalkey))
            {
                //沃赛终端激活
                var woSaiStoreid = BaseService.GetWoSaiStoreId(long.Parse(storeId));
                var woSaiAppId = BaseService.GetWoSaiAppId(long.Parse(storeId));
                var woSaiAppKey = BaseService.GetWoSaiAppKey(long.Parse(storeId));
                var woSaiChannelCode = BaseService.GetWoSaiChannelCode(long.Parse(storeId));
                if (!String.IsNullOrEmpty(woSaiStoreid) && !String.IsNullOrEmpty(woSaiAppId) && !String.IsNullOrEmpty(woSaiAppKey))
                {
                    var o = PaymentService.ShowQianBaV2_activate(woSaiAppId, woSaiAppKey, woSaiStoreid, woSaiChannelCode);
                    if (o != null)
                    {
                        // The returned serial and key are stored only when both are non-empty, and
                        // on a separate writer thread.
                        terminalsn = o["terminal_sn"].ToString();
                        terminalkey = o["terminal_key"].ToString();
                        if (!String.IsNullOrEmpty(terminalsn) && !String.IsNullOrEmpty(terminalkey))
                        {
                            List<Sysparms> param = new List<Sysparms>();
                            param.Add(new Sysparms(long.Parse(storeId), Constants.WOSAI_TERMINAL_SN, terminalsn));
                            param.Add(new Sysparms(long.Parse(storeId), Constants.WOSAI_TERMINAL_KEY, terminalkey));
                            Thread thread11 = new Thread(() => { CompareSynVersion.UpdateSysParams(param); });
                            thread11.SetApartmentState(ApartmentState.STA);
                            thread11.IsBackground = true;
                            thread11.Start();
                        }
                    }
                    NowValue += 5;
                    Tips = "激活支付接口,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
                }
            }
            else if (!String.IsNullOrWhiteSpace(terminalsn) && !String.IsNullOrWhiteSpace(terminalkey))
            {
                JObject o = PaymentService.ShowQianBaV2_checkin(terminalsn, terminalkey);
                if (o != null)
                {
                    // Check-in replaces only the key. The stored serial number is kept.
                    terminalkey = o["terminal_key"].ToString();
                    if (!String.IsNullOrEmpty(terminalkey))
                    {
                        Sysparms p = new Sysparms(long.Parse(storeId), Constants.WOSAI_TERMINAL_KEY, terminalkey);
                        Thread thread12 = new Thread(() => { CompareSynVersion.SaveSysParams(p); });
                        thread12.SetApartmentState(ApartmentState.STA);
                        thread12.IsBackground = true;
                        thread12.Start();
                    }
                }
                NowValue += 5;
                Tips = "签到支付接口,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            }
            #endregion


            pageNumber = 1;
            List<payMethod> payMethodAll = new List<payMethod>();
            do
            {

                // Payment methods always sync with 20 rows per page, like the other lists after
                // goods.
                List<payMethod> listdata = ClientSynRequest.checkPayMethod(pageNumber, pageSize);
                isHasData = listdata.Count == pageSize;
                payMethodAll.AddRange(listdata);

                pageNumber++;

            } while (isHasData && !canceled);

            Thread thread13 = new Thread(() => { CompareSynVersion.InsertPayMethods(payMethodAll); });
            thread13.SetApartmentState(ApartmentState.STA);
            thread13.IsBackground = true;
            thread13.Start();
            Tips = "支付信息同步中,进度:" + Math.Round(NowValue / MaxValue, 3) * 100 + "%";
            NowValue += 5;

            // Forces the bar to full, because the increments above depend on which branches ran
            // and do not sum exactly to MaxValue.
            NowValue = MaxValue;
            Tips = "同步完成..";

            //启动主界面需要的其他数据
            if (isShowMainWindow && !canceled)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Program.main = new PosMain();
                        Program.main.Show();// 显示主窗口
                        // Loads Program.SysParainfo first, so the OtherScreen test below reads the
                        // current setting.
                        ParaSetService.GetParaSet(Program.SysParainfo);
                        Screen[] sc;
                        sc = Screen.AllScreens;
                        // The second window opens only when more than one screen exists and
                        // OtherScreen is "1".
                        if (sc.Length > 1 && Program.SysParainfo.OtherScreen == "1")
                        {
                            Program.WindowPosSecondMain = new PosSecondMain();
                            Program.WindowPosSecondMain.Show();
                        }
                    }));
            }
            // Queued at the same priority after the main-window action, so this window closes
            // after PosMain is shown.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Close();
            }));
            #endregion
        }

        /// <summary>
        /// 快捷键 ESC close方法
        /// </summary>
        public void ShortCutCancel()
        {
            // The cancel flag is set only once loading has started. The window closes either way.
            if (t != null)
            {
                canceled = true;
            }
            // Returns to a new login window when this window was opened in the normal login flow.
            if (isShowMainWindow)
            {
                Program.WindowLogin = new MainWindow();
                Program.WindowLogin.Show();
            }
            this.Close();
        }
        /// <summary>
        /// 加载窗体资源，全屏显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowUtils.GoFullscreen(this);
            Tips = Constants.PleaseHoldingTips;

            //升级检测
            hasNewVersion = ClientSynRequest.CheckHasNewVersion();
            String storeId = BaseService.GetLoginStoreId();
            // Same condition as in UpdateServiceData, so the 65 maximum matches the run that
            // includes the goods steps.
            if (hasNewVersion || !isShowMainWindow || DbService.GetGoodsCount(int.Parse(storeId)) == 0)
            {
                MaxValue = 65;      //初始化进度
            }
            else
            {
                MaxValue = 35;      //初始化进度
            }

            // Schema changes are applied before loading so the synced rows go into the updated
            // tables.
            GetUpdateSql();

            // ADD COLUMN fails once the column exists. The empty catch lets this run on every
            // start.
            try
            {
                DbService.ExecuteSql("ALTER TABLE goods ADD COLUMN size VARCHAR(32) NULl;");
            }
            catch { }

            // All three statements share one try, so if the first throws, the other two are
            // skipped for this start.
            try
            {
                DbService.ExecuteSql("ALTER TABLE PaymentDetail ADD COLUMN [wx_trade] VARCHAR(30) NULL;");
                DbService.ExecuteSql("ALTER TABLE PaymentDetail ADD COLUMN [wx_refund] VARCHAR(30) NULL;");
                DbService.ExecuteSql("ALTER TABLE PaymentDetail ADD COLUMN [wx_client_sn] VARCHAR(64) NULL;");
            }
            catch { }

            StartLoad();
        }

        /// <summary>
        /// Sends the local SQL version to the server, with "1" when none is stored. Each returned
        /// statement runs in order, and the version of the last successful one is recorded. A
        /// failure shows a message, closes the window and stops; versions already run are still
        /// saved.
        /// </summary>
        private void GetUpdateSql()
        {
            string runversion = "";
            String versionno = BaseService.GetSQLVersion();
            if (string.IsNullOrEmpty(versionno))
            {
                versionno = "1";
            }
            string[] values = new[] { versionno };
            string interfaceUrl = Constants.SERVER_URL + "/updatesql/getsqls.do";
            string response = HttpUtils.request(interfaceUrl, new string[] { "version" }, values);
            if (!string.IsNullOrWhiteSpace(response))
            {
                JObject upsqlJsonObject = (JObject)JsonConvert.DeserializeObject(response);
                string type = upsqlJsonObject["type"].ToString();
                string msg = upsqlJsonObject["msg"].ToString();
                JArray upsqlarrays = (JArray)upsqlJsonObject["data"];
                // Statements run only when type is "1". Any other type leaves the database
                // unchanged.
                if (type == "1")
                {
                    foreach (JToken itemupsql in upsqlarrays)
                    {
                        JObject itemobj = (JObject)itemupsql;
                        try
                        {
                            //执行服务端提供的SQL语句
                            DbService.ExecuteSql(itemobj["runsql"].ToString());
                            runversion = itemobj["version"].ToString();
                        }
                        catch (Exception e)
                        {
                            CMessageBox.Show("更新前台库存出错：" + e.Message);
                            this.Close();
                            break;
                        }

                    }
                    // runversion stays empty if nothing succeeded, so the stored version is then
                    // left unchanged. It is saved under id -1 with Para_Set.
                    if (!string.IsNullOrEmpty(runversion))
                    {
                        DbService.InsertSysParams(new Sysparms(-1, Constants.SQL_VERSION, runversion, Constants.Para_Set));
                    }
                }
            }
        }

    }
}
