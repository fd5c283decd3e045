/*
 * Code-behind for a settings window that edits a parainfo object named info and saves it, with a
 * tab for preparing goods for electronic scales. Window_Loaded creates the collections and info,
 * loads the stored settings into info and makes the window its own data context, so every other
 * handler depends on it having run first. The test buttons for the printer, cash drawer and
 * display each put the chosen values into Program.SysParainfo, run the device call and then put
 * the old values back. On the scale side, the chosen categories in Categories_DEST feed
 * GetMasterGoodsList, which feeds ShortCutExport; that method writes a file in the chosen vendor's
 * format, and ShortCutDownLoad runs that export before it opens the download dialog.
 */
using NordeRia.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using NordeRia.Entity;
using NordeRia.Controls;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Data;
using Keys = System.Windows.Input.Key;
using WinForm = System.Windows.Forms;


namespace NordeRia.Ui
{
    public partial class DeviceSetting : NewWindow
    {
        private ObservableCollection<HardWare> m_HWinfoPRT;
        private ObservableCollection<HardWare> m_HWinfoCSD;
        private ObservableCollection<HardWare> m_HWinfoCBX;
        private ObservableCollection<HardWare> m_HWinfoELC;
        private ObservableCollection<HardWare> m_HWinfoCAR;
        private ObservableCollection<HardWare> m_HWinfoEXP;
        private parainfo m_info;
        private string m_Tips = string.Empty;
        private List<string> m_WxPayWay;
        private List<string> m_WeightUnit;
        private ObservableCollection<Categories> m_Categories_SRC;
        private ObservableCollection<Categories> m_Categories_DEST;
        private ObservableCollection<Goods> m_masterGoodsList;
        private List<string> m_PrinterPorts;
        private string m_DefaultPrinterName;
        /// <summary>
        /// Holds the last navigation button clicked in LayoutRoot_Click; Window_Loaded sets it to
        /// the Base button.
        /// </summary>
        private Button CurBtn;

        #region 收银设备设置
        /// <summary>
        /// Like each property below, the setter raises a change notification so a binding sees a
        /// new collection being assigned; adding to or removing from an existing
        /// ObservableCollection notifies by itself.
        /// </summary>
        public ObservableCollection<HardWare> HWinfoPRT
        {
            get { return m_HWinfoPRT; }
            set { m_HWinfoPRT = value; NotifyPropertyChanged("HWinfoPRT"); }
        }
        public ObservableCollection<HardWare> HWinfoCSD
        {
            get { return m_HWinfoCSD; }
            set { m_HWinfoCSD = value; NotifyPropertyChanged("HWinfoCSD"); }
        }
        public ObservableCollection<HardWare> HWinfoCBX
        {
            get { return m_HWinfoCBX; }
            set { m_HWinfoCBX = value; NotifyPropertyChanged("HWinfoCBX"); }
        }
        public ObservableCollection<HardWare> HWinfoELC
        {
            get { return m_HWinfoELC; }
            set { m_HWinfoELC = value; NotifyPropertyChanged("HWinfoELC"); }
        }
        public ObservableCollection<HardWare> HWinfoCAR
        {
            get { return m_HWinfoCAR; }
            set { m_HWinfoCAR = value; NotifyPropertyChanged("HWinfoCAR"); }
        }
        public ObservableCollection<HardWare> HWinfoEXP
        {
            get { return m_HWinfoEXP; }
            set { m_HWinfoEXP = value; NotifyPropertyChanged("HWinfoEXP"); }
        }
        /// <summary>
        /// Holds the settings being edited. SavePara fills in the printer and scale commands and
        /// then writes this object to the store, and the device tests copy parts of it into
        /// Program.SysParainfo.
        /// </summary>
        public virtual parainfo info
        {
            get { return m_info; }
            set { m_info = value; NotifyPropertyChanged("info"); }
        }
        public virtual string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; NotifyPropertyChanged("Tips"); }
        }
        public virtual List<string> WxPayWay
        {
            get { return m_WxPayWay; }
            set { m_WxPayWay = value; NotifyPropertyChanged("WxPayWay"); }
        }
        public virtual List<string> WeightUnit
        {
            get { return m_WeightUnit; }
            set { m_WeightUnit = value; NotifyPropertyChanged("WeightUnit"); }
        }
        public ObservableCollection<Categories> Categories_SRC
        {
            get { return m_Categories_SRC; }
            set { m_Categories_SRC = value; NotifyPropertyChanged("Categories_SRC"); }
        }
        public ObservableCollection<Categories> Categories_DEST
        {
            get { return m_Categories_DEST; }
            set { m_Categories_DEST = value; NotifyPropertyChanged("Categories_DEST"); }
        }
        public ObservableCollection<Goods> masterGoodsList
        {
            get { return m_masterGoodsList; }
            set { m_masterGoodsList = value; NotifyPropertyChanged("masterGoodsList"); }
        }
        /// <summary>
        /// 打印机端口列表
        /// </summary>
        public List<string> PrinterPorts
        {
            get { return m_PrinterPorts; }
            set { m_PrinterPorts = value; NotifyPropertyChanged("PrinterPorts"); }
        }
        /// <summary>
        /// Windows默认打印机（USB、TEXT端口经它打印）
        /// </summary>
        public string DefaultPrinterName
        {
            get { return m_DefaultPrinterName; }
            set { m_DefaultPrinterName = value; NotifyPropertyChanged("DefaultPrinterName"); }
        }
        #endregion


        /// <summary>
        /// Two public brushes: a blue at RGB (20, 87, 157) and a grey at RGB (170, 170, 170).
        /// </summary>
        public Brush SelectedBtnColor = new SolidColorBrush(Color.FromRgb(20, 87, 157));
        public Brush NormalBtnColor = new SolidColorBrush(Color.FromRgb(170, 170, 170));

        public DeviceSetting()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Handles Click events that bubble up from the layout root, so one handler serves every
        /// navigation button. It hides all the panels and then shows only the panel whose name is
        /// the button's name plus "Panel", so the Base button shows BasePanel.
        /// </summary>
        private void LayoutRoot_Click(object sender, RoutedEventArgs e)
        {
            Button btn = e.OriginalSource as Button;

            // Clicks whose original source is not a Button, such as clicks on other controls,
            // leave the visible panel as it is.
            if (btn != null)
            {
                CurBtn = btn;

                List<StackPanel> collection = VisualHelperTreeExtension.GetChildsByBlueName<StackPanel>(this.main, "Panel");

                foreach (StackPanel sp in collection)
                {
                    sp.Visibility = Visibility.Hidden;
                }


                String panelName = btn.Name + "Panel";
                // The lookup gives null when no StackPanel has the built name, so each button that
                // can reach this handler needs a matching panel.
                StackPanel panel = VisualHelperTreeExtension.GetChildByName<StackPanel>(this.main, panelName);
                panel.Visibility = Visibility.Visible;



            }

        }

        /// <summary>
        /// Saves the settings, confirms, and closes the window. The wait cursor covers only the
        /// save.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {

            this.Cursor = Cursors.Wait;
            SavePara();
            this.Cursor = Cursors.Arrow;
            CMessageBox.Show(Constants.SaveSuccessful);
            Close();
        }

        /// <summary>
        /// Copies the command data for the chosen printer and scale from the hardware lists into
        /// info, stores info, and then reloads the stored settings into the shared
        /// Program.SysParainfo so the running program uses the new values.
        /// </summary>
        private void SavePara()
        {
            string printername = info.PrinterName;
            // The settings store only the printer name and port, so the command strings and
            // receipt length are copied here from the matching hardware entry. The port is
            // compared case-insensitively, so "None" and "NONE" also skip this step.
            // A model missing from the dictionary keeps the stored commands.
            HardWare PRTinfo = HWinfoPRT.FirstOrDefault(c => c.Name == printername);
            if(info.PrinterPort.ToLower() != "none" && PRTinfo != null)
            {
                info.PrinterStartCmd = PRTinfo.StartCmd;
                info.PrinterEndCmd = PRTinfo.EndCmd;
                info.PrinterAutoCutCmd = PRTinfo.CutpageCmd;
                info.ReceiptLength = PRTinfo.ReceiptLength;
            }

            // The scale command follows the same rule as the printer commands. It is copied only
            // when a scale type is chosen (not "无电子秤"), its port is not none in any letter case,
            // and the type is found by name in HWinfoELC.
            string elecname = info.DigitalScaleType;
            HardWare ELCinfo = HWinfoELC.FirstOrDefault(c => c.Name == elecname);
            if (info.DigitalScaleType != "无电子秤" && info.DigitalScalePort.ToLower() != "none" && ELCinfo != null)
            {
                info.DigitalScaleCmd = ELCinfo.ElcCmd;
            }

            ParaSetService.SaveParaSet(info);
            // Reading back into Program.SysParainfo makes the global settings match the store, not
            // the window's copy.
            ParaSetService.GetParaSet(Program.SysParainfo);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // All six hardware collections are created empty here, before BuildHardwearInfo runs
            // and before the window becomes its own data context.
            HWinfoCBX = new ObservableCollection<HardWare>();
            HWinfoCSD = new ObservableCollection<HardWare>();
            HWinfoELC = new ObservableCollection<HardWare>();
            HWinfoPRT = new ObservableCollection<HardWare>();
            HWinfoCAR = new ObservableCollection<HardWare>();
            HWinfoEXP = new ObservableCollection<HardWare>();

            BaseService.BuildHardwearInfo();

            info = new parainfo();

            // This must come before InitialData and the property setters below, so that their
            // change notifications reach the bindings of this window.
            DataContext = this;

            InitialData();

            Tips = Constants.WelcomeParaSet;

            CurBtn = Base;

            WxPayWay = new List<string>();
            WxPayWay.Add("条码支付");
            WxPayWay.Add("二维码支付");

            WeightUnit = new List<string>();
            WeightUnit.Add("KG");
            WeightUnit.Add("G");

            // The category grids get their ItemsSource set directly, apart from the DataContext
            // binding. Categories_SRC holds the login store's categories, and Categories_DEST
            // starts empty until the user moves categories across.
            Categories_SRC = new ObservableCollection<Categories>();
            Categories_DEST = new ObservableCollection<Categories>();
            DataGridCategoriesSrc.ItemsSource = Categories_SRC;
            DataGridCategoriesDest.ItemsSource = Categories_DEST;
            // The login store id must be a numeric string, or int.Parse throws and the rest of
            // loading does not run.
            var storeId = int.Parse(BaseService.GetLoginStoreId());
            DbService.QueryCategories(storeId, Categories_SRC);

            masterGoodsList = new ObservableCollection<Goods>();

            // A new PrinterSettings object reports the Windows default printer, which prints the
            // USB and TEXT ports.
            DefaultPrinterName = new System.Drawing.Printing.PrinterSettings().PrinterName;
            // This runs after the hardware lists exist, because the port list is built from the
            // ports of the printers in HWinfoPRT.
            BuildPrinterPorts();
        }

        private void InitialData()
        {
            ParaSetService.GetParaSet(info);
            // Some setters (NeedShopName and the other normalised flags) raise no notification, so
            // the bindings are refreshed once after loading.
            NotifyPropertyChanged("info");
        }

        /// <summary>
        /// 端口：NONE、硬件字典中各打印机的端口、常用并口串口；装有Windows打印机时另有USB与TEXT
        /// </summary>
        private void BuildPrinterPorts()
        {
            // NONE is added first, so it always heads the list, and any later "none" in other
            // casing is dropped as a duplicate.
            List<string> ports = new List<string>();
            ports.Add("NONE");
            List<string> others = new List<string>();
            foreach (HardWare PRTinfo in HWinfoPRT)
            {
                if (PRTinfo.Ports != null)
                {
                    others.AddRange(PRTinfo.Ports);
                }
            }
            others.AddRange(new string[] { "LPT1", "LPT2", "COM1", "COM2", "COM3", "COM4" });
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
            {
                others.Add("USB");
                others.Add("TEXT");
            }
            // Ports are removed if blank or if they repeat one already kept, ignoring case, and
            // the first spelling wins. Example: a printer with ports "COM1" and "lpt1" gives NONE,
            // COM1, lpt1, LPT2, COM2, COM3, COM4, then USB and TEXT if Windows has printers.
            foreach (string port in others)
            {
                if (!string.IsNullOrWhiteSpace(port) && !ports.Any(c => c.ToLower() == port.ToLower()))
                {
                    ports.Add(port);
                }
            }
            // The list is filled completely before it is assigned, because a List raises no change
            // events and only the setter's notification updates the bindings.
            PrinterPorts = ports;
        }


        /// <summary>
        /// Prints a sample sale with one line item, paid 10.00 in cash, through the printer chosen
        /// in the window, without saving anything. The print call takes no printer arguments, so
        /// the chosen name, port and commands are placed in Program.SysParainfo while it runs.
        /// </summary>
        private void BtnPrinterCheck_Click(object sender, RoutedEventArgs e)
        {
            if (info.PrinterPort.ToLower() != "none")
            {
                // All six printer values are saved first so the global settings can be restored
                // exactly after the test.
                string old_PrinterName = Program.SysParainfo.PrinterName;
                string old_PrinterPort = Program.SysParainfo.PrinterPort;
                string old_PrinterStartCmd = Program.SysParainfo.PrinterStartCmd;
                string old_PrinterEndCmd = Program.SysParainfo.PrinterEndCmd;
                string old_PrinterAutoCut = Program.SysParainfo.PrinterAutoCutCmd;
                string old_ReceiptLength = Program.SysParainfo.ReceiptLength;

                Program.SysParainfo.PrinterName = info.PrinterName;
                Program.SysParainfo.PrinterPort = info.PrinterPort;
                HardWare PRTinfo = HWinfoPRT.FirstOrDefault(c => c.Name == Program.SysParainfo.PrinterName);
                // When the chosen name is not in the hardware list, the test uses the new name and
                // port with the commands already in the global settings.
                if (PRTinfo != null)
                {
                    Program.SysParainfo.PrinterStartCmd = PRTinfo.StartCmd;
                    Program.SysParainfo.PrinterEndCmd = PRTinfo.EndCmd;
                    Program.SysParainfo.PrinterAutoCutCmd = PRTinfo.CutpageCmd;
                    Program.SysParainfo.ReceiptLength = PRTinfo.ReceiptLength;
                }

                SellInfo sellheader = new SellInfo();
                sellheader.total = 10.00M;
                sellheader.storeid = 56;
                sellheader.userid = 78;
                sellheader.paymethod = tradetype.sale;

                List<PaymentDetail> payments = new List<PaymentDetail>();
                PaymentDetail payment = new PaymentDetail();

                payment.total = 10.00M;
                payment.rate = 1.0M;
                payment.paymethod = paymentmethod.Cash;
                payments.Add(payment);

                List<SellInfoRela> selldetail = new List<SellInfoRela>();
                SellInfoRela line = new SellInfoRela();

                line.count = 1.00M;
                line.goodsname = "牛奶";
                line.original = 10.00M;
                line.price = 10.00M;
                line.shopcode = "21232";
                line.total = 10.00M;
                selldetail.Add(line);

                // Print errors are caught and ignored so that the restore below always runs and
                // the global settings never keep the test values.
                try
                {
                    LptControl.PrintPaymentInfoHandle(sellheader, payments, selldetail, false, true);
                }
                catch (Exception)
                {

                }

                Program.SysParainfo.PrinterName = old_PrinterName;
                Program.SysParainfo.PrinterPort = old_PrinterPort;
                Program.SysParainfo.PrinterStartCmd = old_PrinterStartCmd;
                Program.SysParainfo.PrinterEndCmd = old_PrinterEndCmd;
                Program.SysParainfo.PrinterAutoCutCmd = old_PrinterAutoCut;
                Program.SysParainfo.ReceiptLength = old_ReceiptLength;
            }
        }

        #region  电子秤商品下传
        private ObservableCollection<goodsbranchInfo> m_goodsbranchInfoList;
        public ObservableCollection<goodsbranchInfo> goodsbranchInfoList
        {
            get { return m_goodsbranchInfoList; }
            set { m_goodsbranchInfoList = value; NotifyPropertyChanged("goodsbranchInfoList"); }
        }
        private goodsbranchInfo m_goodsbranchInfo;
        public goodsbranchInfo goodsbranchInfo
        {
            get { return m_goodsbranchInfo; }
            set { m_goodsbranchInfo = value; NotifyPropertyChanged("goodsbranchInfo"); }
        }
        private ObservableCollection<partnoinfo> m_partnoList;
        public ObservableCollection<partnoinfo> partnoList
        {
            get { return m_partnoList; }
            set { m_partnoList = value; NotifyPropertyChanged("partnoList"); }
        }
        private string m_partno;
        public string partno
        {
            get { return m_partno; }
            set { m_partno = value; NotifyPropertyChanged("partno"); }
        }
        #endregion
        public List<goodsbranchInfo> eselectedlist;

        /// <summary>
        /// Runs each time the scale goods tab loads. It replaces the lists with new, empty
        /// collections and then reloads the goods for the current partno.
        /// </summary>
        private void TabElectronicGoods_Loaded(object sender, RoutedEventArgs e)
        {
            partnoList = new ObservableCollection<partnoinfo>();
            goodsbranchInfoList = new ObservableCollection<goodsbranchInfo>();
            eselectedlist = new List<goodsbranchInfo>();
            QueryEGoods();
        }
        private void QueryPartNo()
        {
            partnoList.Clear();
        }
        /// <summary>
        /// Clears the list and then refills it from the database, filtered by partno. Clearing
        /// first stops rows from being added twice when it is called again.
        /// </summary>
        private void QueryEGoods()
        {
            goodsbranchInfoList.Clear();
            DbService.GetGoodsBranch(goodsbranchInfoList, partno);
        }


        #region 电子秤相关操作
        /// <summary>
        /// Toggles the selection in the detail grid. When some rows are not selected it selects all
        /// of them, and when every row is selected it clears the selection. An empty grid counts as
        /// fully selected and is cleared.
        /// </summary>
        public void ShortCutSelA()
        {
            if (DataGridDetail.SelectedItems.Count != DataGridDetail.Items.Count)
            {
                DataGridDetail.SelectAll();
            }
            else
            {
                DataGridDetail.UnselectAll();
            }
        }

        public bool boolElecDown = false;
        /// <summary>
        /// Gets a scale download ready and opens the download dialog. For vendors other than
        /// YouSheng it first writes the export file, and for YouSheng it only copies the export
        /// settings into Program.SysParainfo.
        /// </summary>
        public void ShortCutDownLoad()
        {
            if (info.DigitalScaleBarCodeExportName == Constants.DigitalScaleBarCodeExportName_TuoLiDuo)
            {
                // For this vendor the export path is fixed to plu.Txt in the application folder.
                // ShortCutExport keeps the .Txt extension because its check ignores case.
                info.DigitalScaleDefaultExport = AppDomain.CurrentDomain.BaseDirectory + "plu.Txt";
            }

            if (info.DigitalScaleBarCodeExportName != Constants.DigitalScaleBarCodeExportName_YouSheng)
            {
                // The flag is raised around the export, and ShortCutExport skips its success
                // message while the flag is set on the window it runs on. The download then
                // continues without an extra message box.
                boolElecDown = true;
                Program.WindowDeviceSetting.ShortCutExport();
                boolElecDown = false;
            }
            else
            {
                Program.SysParainfo.DigitalScaleBarCodeExportName = info.DigitalScaleBarCodeExportName;
                Program.SysParainfo.DigitalScaleBarCodeExportFormat = info.DigitalScaleBarCodeExportFormat;
                Program.SysParainfo.DigitalScaleBarCodeRetention = info.DigitalScaleBarCodeRetention;
                Program.SysParainfo.DigitalScaleDefaultExport = info.DigitalScaleDefaultExport;
            }

            //如果没有选择任何类型则无法下传，提示
            if (Categories_DEST.Count > 0)
            {
                // The download dialog opens only when at least one category has been chosen;
                // otherwise the user is told to choose one.
                Program.WindowElectronicDownload = new ElectronicDownload();
                Program.WindowElectronicDownload.ShowDialog();
            }
            else
            {
                CMessageBox.Show("未选择下传商品类型！");
            }
        }

        /// <summary>
        /// Loads the weighed goods of the login store, the store the sync saves goods under, and
        /// adds them to the scale goods list when any exist.
        /// </summary>
        public void ShortCutSelQ()
        {
            var storeId = int.Parse(BaseService.GetLoginStoreId());
            List<Goods> glist = DbService.QueryGoods(storeId, EnumValuationType.Weigh, false);
            if (glist.Count > 0)
            {
                // BuildEList adds the loaded goods to the scale goods list, which the tab's Loaded
                // handler creates.
                ElectronicService.BuildEList(glist, goodsbranchInfoList);
            }
        }

        public void ShortCutSel()
        {
            // Opens the goods picker as a modal dialog and keeps the instance in
            // Program.WindowElectronicGoods while it runs.
            Program.WindowElectronicGoods = new ElectronicGoods();
            Program.WindowElectronicGoods.ShowDialog();

        }

        /// <summary>
        /// Removes the selected rows from the scale goods list. It does nothing when the list is
        /// empty or no row is selected.
        /// </summary>
        public void ShortCutDel()
        {

            if (goodsbranchInfoList.Count > 0)
            {
                // When every row is selected, the user must confirm before the list is cleared.
                // Answering No removes nothing.
                if (DataGridDetail.SelectedItems.Count == DataGridDetail.Items.Count)
                {
                    var message = Constants.DelAllWarning;
                    CMessageBoxResult result = CMessageBox.Show(message, "提示", CMessageBoxButton.YesNO);
                    if (result == CMessageBoxResult.Yes)
                    {
                        goodsbranchInfoList.Clear();
                        return;
                    }
                }
                else
                if (DataGridDetail.SelectedItems.Count > 0)
                {
                    // The selected rows are first copied into eselectedlist. Removing rows from
                    // the bound list changes SelectedItems, and changing that collection while
                    // looping over it is not allowed.
                    eselectedlist.Clear();
                    foreach (var item in DataGridDetail.SelectedItems)
                    {
                        eselectedlist.Add(item as goodsbranchInfo);
                    }
                    if (eselectedlist.Count > 0)
                    {
                        foreach (goodsbranchInfo item in eselectedlist)
                        {
                            goodsbranchInfoList.Remove(item);
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Writes the whole scale goods list to the database, not only the selected rows.
        /// </summary>
        public void ShortCutSave()
        {
            DbService.InsertGoodsBranch(goodsbranchInfoList);
            CMessageBox.Show(Constants.SaveSuccessful);
        }

        /// <summary>
        /// Builds the export for the goods in the chosen categories and writes it to the export
        /// path in the chosen vendor's format. It then copies the export settings into
        /// Program.SysParainfo and saves all the settings through SavePara.
        /// </summary>
        public void ShortCutExport()
        {
            if (string.IsNullOrWhiteSpace(info.DigitalScaleDefaultExport))
            {
                CMessageBox.Show(Constants.ExportPathWarning);
                return;
            }

            string filepath = info.DigitalScaleDefaultExport;
            // The suffix comes from the path before any change, and it is lower-cased so .TXT and
            // .txt are treated the same.
            string suffix = Path.GetExtension(filepath).ToLower();

            // Each vendor and format needs its own extension, and a wrong one is replaced.
            // Example: with a vendor not listed here, plu.dat becomes plu.txt. DaHua's 格式1 accepts
            // either .xls or .xlsx.
            if (info.DigitalScaleBarCodeExportName == Constants.DigitalScaleBarCodeExportName_DaHua && info.DigitalScaleBarCodeExportFormat == "格式1")
            {
                if (suffix != ".xlsx" && suffix != ".xls")
                {
                    info.DigitalScaleDefaultExport = Path.ChangeExtension(info.DigitalScaleDefaultExport, ".xls");
                }
            }
            else if (info.DigitalScaleBarCodeExportName == Constants.DigitalScaleBarCodeExportName_DingJian && !info.DigitalScaleBarCodeExportFormat.Contains("新SDK格式"))
            {
                if (suffix != ".txp")
                {
                    info.DigitalScaleDefaultExport = Path.ChangeExtension(info.DigitalScaleDefaultExport, ".txp");
                }
            }
            else if (info.DigitalScaleBarCodeExportName == Constants.DigitalScaleBarCodeExportName_YouSheng)
            {
                if (suffix != ".tms")
                {
                    info.DigitalScaleDefaultExport = Path.ChangeExtension(info.DigitalScaleDefaultExport, ".tms");
                }
            }
            else
            {
                if (suffix != ".txt")
                {
                    info.DigitalScaleDefaultExport = Path.ChangeExtension(info.DigitalScaleDefaultExport, ".txt");
                }
            }

            // The retention setting is checked only after the extension may have changed, so a
            // missing retention value stops the export while a corrected path is still kept in
            // info.
            if (string.IsNullOrWhiteSpace(info.DigitalScaleBarCodeRetention))
            {
                CMessageBox.Show(Constants.ExportRetentionWarning);
                return;
            }

            //get the list of detail
            GetMasterGoodsList();

            //Save Config
            Program.SysParainfo.DigitalScaleBarCodeExportName = info.DigitalScaleBarCodeExportName;
            Program.SysParainfo.DigitalScaleBarCodeExportFormat = info.DigitalScaleBarCodeExportFormat;
            Program.SysParainfo.DigitalScaleBarCodeRetention = info.DigitalScaleBarCodeRetention;
            Program.SysParainfo.DigitalScaleDefaultExport = info.DigitalScaleDefaultExport;

            if (masterGoodsList.Count > 0)
            {

                try
                {
                    string exportname = Program.SysParainfo.DigitalScaleBarCodeExportName;
                    string exportFormat = Program.SysParainfo.DigitalScaleBarCodeExportFormat;


                    // DaHua 格式1 goes to a spreadsheet. The builder's return value is not used
                    // here; its rows are read from ElectronicService.dataTableReturn, which is why
                    // the build must run before that table is read.
                    if (exportname == Constants.DigitalScaleBarCodeExportName_DaHua && exportFormat == "格式1")
                    {
                        ElectronicService.BuildExportString(masterGoodsList, exportname, exportFormat);
                        if (ElectronicService.dataTableReturn.Rows.Count > 0)
                        {
                            DataTable dataTable = ElectronicService.dataTableReturn;
                            this.Cursor = Cursors.Wait;
                            ExcelService.ExportExcel(dataTable, Program.SysParainfo.DigitalScaleDefaultExport);
                            this.Cursor = Cursors.Arrow;
                        }
                        else
                        {
                            CMessageBox.Show(Constants.ExportNoDetail);
                            return;
                        }

                    }
                    else
                    {
                        string exportstring = ElectronicService.BuildExportString(masterGoodsList, Program.SysParainfo.DigitalScaleBarCodeExportName, Program.SysParainfo.DigitalScaleBarCodeExportFormat);
                        // Other formats are written as text encoded in GB2312. FileMode.Create
                        // replaces any file already at the path.
                        byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes(exportstring);
                        using (FileStream fs = new FileStream(Program.SysParainfo.DigitalScaleDefaultExport, FileMode.Create))
                        {
                            fs.Write(bytes, 0, bytes.Length);
                        }
                    }
                    if (!boolElecDown)
                    {
                        CMessageBox.Show(Constants.ExportOK);
                    }

                    // SavePara runs only after a successful write, so the corrected export path is
                    // saved with the other settings.
                    SavePara();

                }
                catch
                {
                    this.Cursor = Cursors.Arrow;
                    CMessageBox.Show(Constants.ExportPathWarning);
                }
            }
            else
            {
                CMessageBox.Show(Constants.ExportNoDetail);
            }
        }

        /// <summary>
        /// Fills masterGoodsList with the goods from each chosen category, keeping only the weighed
        /// and counted valuation types. Each goods code is kept once; when the same code appears in
        /// two categories, only the first one found is kept.
        /// </summary>
        public void GetMasterGoodsList()
        {
            masterGoodsList.Clear();

            foreach (Categories cate in Categories_DEST)
            {
                List<Goods> list = DbService.QueryGoods(cate.Storeid, cate.Id, cate.Pid, false);

                foreach (Goods goods in list)
                {
                    // Valuationtype is stored as text, so each enum value is turned into its
                    // integer as text before the comparison.
                    if (goods.Valuationtype == ((int)EnumValuationType.Weigh).ToString() || goods.Valuationtype == ((int)EnumValuationType.Count).ToString())
                    {
                        //查询master里是否已经存在该商品
                        Goods masterGoods = masterGoodsList.FirstOrDefault(c => c.Code == goods.Code);
                        if (masterGoods == null)
                        {
                            masterGoodsList.Add(goods);
                        }
                    }
                }
            }
        }


        #endregion

        /// <summary>
        /// Reloads the scale goods list from the database for the current partno when the category
        /// selection changes.
        /// </summary>
        private void ComboCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DbService.GetGoodsBranch(goodsbranchInfoList,partno);
        }

        /// <summary>
        /// Sends the open command to the cash drawer using the port and command chosen in the
        /// window. It uses the same pattern as the printer test: store the old values, swap them
        /// in, ignore errors, restore.
        /// </summary>
        private void DrawerCheck_Click_1(object sender, RoutedEventArgs e)
        {
            if (info.DrawerPort.ToLower() != "none")
            {
                string old_DrawerPort = Program.SysParainfo.DrawerPort;
                string old_DrawerCommand = Program.SysParainfo.DrawerCommand;

                Program.SysParainfo.DrawerPort = info.DrawerPort;
                Program.SysParainfo.DrawerCommand = info.DrawerCommand;

                try
                {
                    LptControl.PushDrawerHandle();
                }
                catch
                {

                }

                Program.SysParainfo.DrawerPort = old_DrawerPort;
                Program.SysParainfo.DrawerCommand = old_DrawerCommand;
            }
        }

        /// <summary>
        /// Shows 8.88 as a payment on the pole display using the type, port and baud rate chosen in
        /// the window. The global values are swapped in for the call and restored afterwards, even
        /// when the call fails.
        /// </summary>
        private void DispalyCheck_Click_1(object sender, RoutedEventArgs e)
        {
            if (info.DisplayPort.ToLower() != "none")
            {
                string old_DisplayType = Program.SysParainfo.DisplayType;
                string old_DisplayPort = Program.SysParainfo.DisplayPort;
                string old_DisplayBaudRate = Program.SysParainfo.DisplayBaudRate;

                Program.SysParainfo.DisplayType = info.DisplayType;
                Program.SysParainfo.DisplayPort = info.DisplayPort;
                Program.SysParainfo.DisplayBaudRate = info.DisplayBaudRate;

                try
                {
                    PoleDisplayer.DisplayHandle("8.88", PoleDisplayType.Payment);
                }
                catch
                {

                }

                Program.SysParainfo.DisplayType = old_DisplayType;
                Program.SysParainfo.DisplayPort = old_DisplayPort;
                Program.SysParainfo.DisplayBaudRate = old_DisplayBaudRate;
            }
        }

        /// <summary>
        /// The text box changes only when the dialog returns true. Closing or cancelling it returns
        /// false or null.
        /// </summary>
        private void btnMediaPath_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog oFile = new OpenFileDialog();
            var result = oFile.ShowDialog();

            if (result.HasValue && result.Value)
            {
                this.mediaPath.Text = oFile.FileName;
            }
        }

        private void btnPicPath_Click(object sender, RoutedEventArgs e)
        {
            // Any result other than Cancel takes the folder, with surrounding spaces trimmed, as
            // the picture path.
            WinForm.FolderBrowserDialog FolderBrowser = new WinForm.FolderBrowserDialog();
            WinForm.DialogResult result = FolderBrowser.ShowDialog();
            if (result == WinForm.DialogResult.Cancel)
            {
                return;
            }
            var savePath = FolderBrowser.SelectedPath.Trim();

            this.picPath.Text = savePath;
        }




        /// <summary>
        /// Copies every source category into the chosen list, skipping codes already there, so
        /// clicking it again adds nothing. The same Categories objects are shared by both lists.
        /// </summary>
        private void btnCategoriesSelALL_Click(object sender, RoutedEventArgs e)
        {
            foreach (Categories cate in Categories_SRC)
            {
                if (Categories_DEST.FirstOrDefault(c => c.Code == cate.Code) == null)
                {
                    Categories_DEST.Add(cate);
                }
            }
        }

        private void btnCategoriesCancelALL_Click(object sender, RoutedEventArgs e)
        {
            Categories_DEST.Clear();
        }

        /// <summary>
        /// Adds the source category that is selected, unless a category with the same code has
        /// already been chosen.
        /// </summary>
        private void btnCategoriesSelOne_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridCategoriesSrc.SelectedItem == null)
            {
                return;
            }

            Categories categories = (Categories)DataGridCategoriesSrc.SelectedItem;
            //查询目标dest里是否已经存在该类型
            Categories destcate = Categories_DEST.FirstOrDefault(c => c.Code == categories.Code);
            if (destcate == null)
            {
                Categories_DEST.Add(categories);
            }

        }

        /// <summary>
        /// Removes the selected category from the chosen list. The source list is not changed, so
        /// the category can be chosen again.
        /// </summary>
        private void btnCategoriesCancelOne_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridCategoriesDest.SelectedItem == null)
            {
                return;
            }

            var selectItem = DataGridCategoriesDest.SelectedItem;
            Categories_DEST.Remove(selectItem as Categories);
        }

        /// <summary>
        /// The new path is put into both info and Program.SysParainfo at once, so a download
        /// started before saving already uses it. The dialog offers only .txt, but ShortCutExport
        /// changes the extension for vendors that need another one.
        /// </summary>
        private void btnSelBarcodePath_Click(object sender, RoutedEventArgs e)
        {
            WinForm.SaveFileDialog sfd = new WinForm.SaveFileDialog();

            sfd.InitialDirectory = info.DigitalScaleDefaultExport;
            sfd.Filter = "txt文件(*.txt)|*.txt";

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                info.DigitalScaleDefaultExport = sfd.FileName;
                Program.SysParainfo.DigitalScaleDefaultExport = info.DigitalScaleDefaultExport;
            }
        }

        /// <summary>
        /// The index maps straight into HWinfoEXP because this combo's ItemsSource is bound to that
        /// collection. It is -1 while nothing is selected. The format list shows the saved format
        /// when the vendor offers it, else its first entry.
        /// </summary>
        private void comboxExpName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var index = this.comboxExpName.SelectedIndex;
            if(index >= 0)
            {
                // The saved format is kept when the vendor offers it, so reopening the window does
                // not reset it.
                string format = info.DigitalScaleBarCodeExportFormat;
                this.comboxExpFormat.ItemsSource = this.HWinfoEXP[index].ExpFormat;
                this.comboxExpFormat.SelectedIndex = 0;
                // A vendor with no format list gets a null ItemsSource, and the saved-format check
                // is skipped.
                if (this.HWinfoEXP[index].ExpFormat != null && this.HWinfoEXP[index].ExpFormat.Contains(format))
                {
                    this.comboxExpFormat.SelectedItem = format;
                }
            }
        }


    }

}
