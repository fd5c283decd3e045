/*
 * Login window for three ways of signing in: short login (user name and password), normal login
 * (store account, user code and password), and local login (checked against the local cashier
 * database). On load it fills the form from the saved login and starts a background thread that
 * checks for updates. Both server modes send parallel key and value arrays to LoginReq, which
 * stores the returned fields as Sysparms and sale settings, opens the loading window and closes
 * itself. IsLogin links the login paths to the Closing handler, which shuts down the whole
 * application unless a login succeeded. Windows such as the soft keyboard and the main form are
 * shared through static fields on Program.
 */
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Ui.Main;
using NordeRia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace NordeRia
{
    /// <summary>
    /// MainLogin.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : NewWindow
    {
        /// <summary>
        /// Remember-password flag. InitData sets it when a saved password exists, and LoginReq
        /// stores the DES-encoded password only while it is true.
        /// </summary>
        private bool m_SP = false;//是否保存密码
        /// <summary>
        /// Setters raise NotifyPropertyChanged so that controls bound to this window (DataContext
        /// is this) refresh.
        /// </summary>
        public virtual bool SP
        {
            get { return m_SP; }
            set
            {
                m_SP = value;
                this.NotifyPropertyChanged("SP");
            }
        }

        /// <summary>
        /// Short-mode and local-mode password; ShortLoginMethod and LocalLoginMethod read this
        /// property, and InitData prefills it with the decrypted saved password.
        /// </summary>
        private string m_Pass = String.Empty;
        public virtual string Pass
        {
            get { return m_Pass; }
            set
            {
                m_Pass = value;
                this.NotifyPropertyChanged("Pass");
            }
        }

        private string m_tag = String.Empty;
        public virtual string tag
        {
            get { return m_tag; }
            set
            {
                m_tag = value;
                this.NotifyPropertyChanged("tag");
            }
        }

        private string m_Edition = String.Empty;
        public virtual string Edition
        {
            get { return m_Edition; }
            set
            {
                m_Edition = value;
                this.NotifyPropertyChanged("Edition");
            }
        }

        /// <summary>
        /// Becomes true only after a successful login, so that closing this window then keeps the
        /// application running.
        /// </summary>
        private bool IsLogin = false;//表示登录与否
        /// <summary>
        /// Result of the background update check. It is written by InitBootService and stays null
        /// when no update was found or the check has not returned yet.
        /// </summary>
        public versioninfo version;
        /// <summary>
        /// Current login mode. SwitchLoginMode changes it and Button_Login dispatches on it; the
        /// window starts in SHORT mode.
        /// </summary>
        private MainWindow.LoginMode loginMode = LoginMode.SHORT;
        public Thread thread;

        /// <summary>
        /// The soft keyboard window is created here and stored on Program so that the focus
        /// handlers and the toggle button can all reach the same instance.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            this.DataContext = this;
            Program.WindowPCKeyBoard1 = new PCKeyBoard1();
            if (!string.IsNullOrWhiteSpace(OEMService.LoginLogoImage))
            {
                // RelativeOrAbsolute accepts either a relative resource path or a full URI as the
                // OEM logo.
                loginImage.Source = new BitmapImage(new Uri(OEMService.LoginLogoImage, UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Lets the user move the window by dragging it with the left mouse button anywhere that
        /// raises this handler.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }


        /// <summary>
        /// Builds the version label and restores the last login from saved values. Focus goes to
        /// the password box when an account is known but no password was saved. It goes to the user
        /// name box when no short account was saved.
        /// </summary>
        private void InitData()
        {
            String Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Edition = "版本:" + Version.Substring(0, Version.LastIndexOf("."));
            String loginShortAccount = BaseService.GetLoginShort();
            String loginStoreAccount = BaseService.GetLoginAccount();
            String loginStoreCode = BaseService.GetLoginCode();
            String loginPassword = BaseService.GetLoginPW();
            // A saved password is non-empty only if it was stored while SP was on, so the checkbox
            // is restored to checked along with it.
            if (!String.IsNullOrWhiteSpace(loginPassword))
            {
                loginPassword = EncryptionUtils.DESDecode(BaseService.GetLoginPW());
                SP = true;
            }
            //短账快速登录
            if (!string.IsNullOrWhiteSpace(loginShortAccount))
            {
                userName.Text = loginShortAccount;
                if (string.IsNullOrWhiteSpace(loginPassword)) pwdTxt.Focus();
                else Pass = loginPassword;
            }
            else userName.Focus();
            // Restores the normal-mode fields. The saved password still goes into Pass, the
            // property read by the short and local modes.
            if (!string.IsNullOrWhiteSpace(loginStoreAccount))
            {
                storeCodeTxt.Text = loginStoreAccount;
                storeUserCodeTxt.Text = loginStoreCode;
                if (string.IsNullOrWhiteSpace(loginPassword)) pwdTxt.Focus();
                else Pass = loginPassword;
            }
            this.Activate();
        }
        
        /// <summary>
        /// Runs on the background thread started in LoginWindow_Loaded. If the user accepts an
        /// update that has a download address, it opens the update window. If the user declines a
        /// forced update, it only shows a warning here; the block on login happens in
        /// ShortLoginMethod.
        /// </summary>
        private void InitBootService()
        {
            //初始化时执行后台升级线程
            version = AutoUpdateService.CheckUpdate();

            if (version != null)
            {
                if (CMessageBox.Show("发现新版本!" + version.versionname + "是否下载？", "提示",CMessageBoxButton.YesNO) == CMessageBoxResult.Yes)
                {
                    if (!string.IsNullOrWhiteSpace(version.downloadaddress))
                    {
                        // WPF windows must be created on the UI thread, and this method runs on a
                        // worker thread, so the update window is created through the Dispatcher.
                        this.Dispatcher.Invoke(
                            new System.Action(delegate
                            {
                                Program.WindowUpdateLoading = new Ui.Main.UpdateLoading();                                
                                Program.WindowUpdateLoading.Show();
                                return;
                            }));
                    }
                }
                else
                {
                    // forcerenew == 1 marks a mandatory version; declining it only shows the
                    // warning.
                    if (version.forcerenew == 1)
                    {
                        CMessageBox.Show(Constants.ForceGetLastestVersion);
                    }
                }
            }
        }

        /// <summary>
        /// 快速登录验证
        /// </summary>
        private void ShortLoginMethod()
        {
            // A forced update that is still pending ends the application before any credentials
            // are sent. version is null until the background check returns, so a login made before
            // then is not stopped here.
            if (version != null && version.forcerenew == 1)
            {
                CMessageBox.Show(Constants.ForceGetLastestVersion);
                System.Windows.Application.Current.Shutdown();
                return;
            }
            String username = userName.Text;
            String password = Pass;
            if (string.IsNullOrWhiteSpace(username))
            {
                CMessageBox.Show("请输入用户名!");
                return;
            }
            if (string.IsNullOrWhiteSpace(password))
            {
                CMessageBox.Show("请输入密码!");
                return;
            }
            // The two arrays are paired by index. Type "1" marks a short login, and LoginReq later
            // finds the password by looking up the position of "pwd".
            String[] paramKey = { "type", "user", "pwd", "deviceid", "devicename" };
            String[] param = { "1", username, password, BaseService.GetHWUniqueID(), BaseService.GetMachineName() };

            LoginReq(paramKey, param);

        }
        /// <summary>
        /// 常规登录验证
        /// </summary>
        private void NormalLoginMethod()
        {
            // Normal login has no empty-field checks, so the server's reply decides. Type "2" adds
            // the store account in second place, which moves "pwd" to index 3.
            String storecode = storeCodeTxt.Text;
            String normalpwd = loginPwdNormalTxt.Text;
            String storeUsercode = storeUserCodeTxt.Text;
            String[] paramKey = { "type", "account", "user", "pwd", "deviceid", "devicename" };
            String[] param = { "2", storecode, storeUsercode, normalpwd, BaseService.GetHWUniqueID(), BaseService.GetMachineName() };

            LoginReq(paramKey, param);
        }

        /// <summary>
        /// 本地登录验证
        /// </summary>
        private void LocalLoginMethod()
        {
            String username = userName.Text;
            String password = Pass;
            //本地登录验证
            Cashier cashier = AccountDbService.GetCashierAccount(username);
            if (cashier != null)
            {
                if (EncryptionUtils.Md5(password).Equals(cashier.Password))
                {
                    // IsLogin is set before this.Close so that LoginWindow_Closing does not shut
                    // the application down.
                    IsLogin = true;
                    // Both branches end with a fresh PosMain assigned to Program.main; an existing
                    // instance is only dereferenced, not closed here.
                    if(Program.main==null)
                        Program.main =new Ui.Main.PosMain();
                    else
                    {
                        Program.main = null;
                        Program.main = new Ui.Main.PosMain();
                    }
                    Program.main.Show();
                    if (Program.WindowLogin != null)
                    {
                        Program.WindowLogin.Close();
                    }
                    if (Program.WindowLoginBG != null)
                    {
                        Program.WindowLoginBG.Close();
                    }
                    if (Program.WindowPCKeyBoard1 != null)
                    {
                        Program.WindowPCKeyBoard1.Close();
                    }
                    // Closing raises LoginWindow_Closing; because IsLogin is already true, the
                    // main window stays open.
                    this.Close();
                    return;
                }
                else
                {
                    CMessageBox.Show("密码错误!");
                    return;
                }
            }
            else
            {
                CMessageBox.Show("没有当前用户!");
                return;
            }
        }

        /// <summary>
        /// Sends the login request synchronously and expects JSON with "type", "msg" and optional
        /// "data"; type "1" means success. On success it collects the returned fields as Sysparms,
        /// saves them in one call, stores the sale settings, then opens LogLoading1 and closes this
        /// window. The response must contain both "type" and "msg", because ToString is called on
        /// them without a null check.
        /// </summary>
        private void LoginReq(String[] paramKey, String[] param)
        {
            String loginURL = Constants.SERVER_URL + "/pos/login/tologin.do";
            LoginTips.Visibility = Visibility.Visible;
            // An empty or whitespace response is treated as a failed login further down.
            String result = HttpUtils.request(loginURL, paramKey, param);

            if (!string.IsNullOrWhiteSpace(result))
            {
                JObject resultObj = (JObject)JsonConvert.DeserializeObject(result);
                String type = resultObj["type"].ToString();
                String msg = resultObj["msg"].ToString();
                if ("1".Equals(type))
                {
                    //修改生命周期管理
                    IsLogin = true;
                    JObject data = (JObject)resultObj["data"];
                    if (data != null)
                    {
                        // Entries with store id 0 are global settings. Entries that carry the
                        // numeric storeid are scoped to that store, and those are added only when
                        // the response includes storeid.
                        List<Sysparms> list = new List<Sysparms>();
                        JToken tips = data["tips"];
                        // 打印从服务端获取的提示信息，若无跳过
                        if ((tips != null) && (!string.IsNullOrWhiteSpace(tips.ToString())))
                        {
                            CMessageBox.Show(tips.ToString());
                        }
                        // The account is both persisted for the next start and kept in BaseService
                        // for the current session.
                        JToken account = data["account"];
                        if (account != null)
                        {
                            list.Add(new Sysparms(0, Constants.LAST_LOGIN_ACCOUNT, account.ToString()));
                            BaseService.LoginAccount = account.ToString();
                        }
                        JToken storeid = data["storeid"];
                        if (storeid != null)
                        {
                            list.Add(new Sysparms(0, Constants.LAST_LOGIN_STORE_ID, storeid.ToString()));
                        }
                        // Called even when storeid is absent; the ?. operator passes null in that
                        // case.
                        BaseService.SetLoginStoreId(storeid?.ToString());
                        JToken parentstoreid = data["parentstoreid"];
                        if (parentstoreid != null)
                        {
                            list.Add(new Sysparms(0, Constants.LAST_LOGIN_PARENT_STORE_ID, parentstoreid.ToString()));
                        }
                        BaseService.SetLoginParentStoreId(parentstoreid?.ToString());
                        JToken storename = data["storename"];
                        if (storename != null)
                        {
                            list.Add(new Sysparms(0, Constants.LAST_LOGIN_STORE_NAME, storename.ToString()));
                        }
                        JToken usercode = data["usercode"];
                        if (usercode != null)
                        {
                            list.Add(new Sysparms(0, Constants.LAST_LOGIN_CODE, usercode.ToString()));
                            BaseService.LoginCode = usercode.ToString();
                        }
                        JToken id = data["id"];
                        if (id != null)
                        {
                            list.Add(new Sysparms(0, Constants.LAST_LOGIN_ID, id.ToString()));
                            BaseService.LoginID = id.ToString();
                        }
                        // EXPIRATION is always added, with an empty value when the response has no
                        // expiry time.
                        JToken expiretime = data["expiretime"];
                        if (expiretime != null)
                        {
                            list.Add(new Sysparms(0, Constants.EXPIRATION, expiretime.ToString()));
                        }
                        else
                        {
                            list.Add(new Sysparms(0, Constants.EXPIRATION, ""));
                        }
                        JToken userid = data["userid"];
                        if (userid != null)
                        {
                            list.Add(new Sysparms(0, Constants.LAST_LOGIN_USERID, userid.ToString()));
                        }
                        // Looks up the password by key, so it works for both request shapes: index
                        // 2 for short login and index 3 for normal login. With SP off an empty
                        // string is stored, so the next InitData leaves SP unchecked.
                        list.Add(new Sysparms(0, Constants.LAST_LOGIN_PW, SP == true ? EncryptionUtils.DESEncode(param[Array.IndexOf(paramKey, "pwd")]) : ""));

                        JToken mindiscount = data["mindiscount"];
                        if (mindiscount != null)
                        {
                            list.Add(new Sysparms(0, Constants.MIN_DISCOUNT, mindiscount.ToString()));
                        }
                        JToken mobile = data["mobile"];
                        if (mobile != null)
                        {
                            // Stored as the short-login account, which InitData puts into the user
                            // name box on the next start.
                            list.Add(new Sysparms(0, Constants.LAST_LOGIN_SHORT, mobile.ToString()));
                            BaseService.LoginShort = mobile.ToString();
                        }
                        // Convert.ToInt32 on the JToken turns a storeid such as "105" into 105 and
                        // throws if the value is not an integer.
                        JToken storecode = data["storecode"];
                        if (storecode != null && storeid != null)
                        {
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.StoreCode, storecode.ToString()));
                        }
                        JToken vendorcode = data["vendorcode"];
                        if (vendorcode != null && storeid != null)
                        {
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.WOSAI_STOREID, vendorcode.ToString()));
                        }
                        JToken vendorsn = data["vendorsn"];
                        if (vendorsn != null && storeid != null)
                        {
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.WOSAI_APP_ID, vendorsn.ToString()));
                        }
                        JToken vendorkey = data["vendorkey"];
                        if (vendorkey != null && storeid != null)
                        {
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.WOSAI_APP_KEY, vendorkey.ToString()));
                        }
                        JToken wosaichannelcode = data["wosaichannelcode"];
                        if (wosaichannelcode != null && storeid != null)
                        {
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.WOSAI_CHANNEL_CODE, wosaichannelcode.ToString()));
                        }
                        JToken cashierAuthority = data["cashierauthority"];
                        if (cashierAuthority != null && storeid != null)
                        {
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.CASHIER_AUTHORITY, cashierAuthority.ToString()));
                        }
                        JToken deviceCode = data["devicecode"];
                        if (deviceCode != null && storeid != null)
                        {
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.DEVICE_CODE, deviceCode.ToString()));
                        }
                        // The last order number is saved together with today's date, formatted
                        // with the current culture and a midnight time. The number is passed
                        // through Convert.ToInt32 and stored as integer text, for example 57
                        // becomes "57".
                        JToken orderno = data["LastOrderNo"];
                        if (orderno != null && storeid != null)
                        {
                            String currentOrderNoDate = (DateTime.Now.Date).ToString();
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.Last_ORDER_NO_DATE, currentOrderNoDate));
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.Last_ORDER_NO, Convert.ToInt32(orderno).ToString()));
                        }

                        // The IC card code is global (id 0) and so does not require storeid.
                        JToken iccardAuthCode = data["iccardcode"];
                        if (iccardAuthCode != null)
                        {
                            list.Add(new Sysparms(0, Constants.ICCARD_AUTH_CODE, iccardAuthCode.ToString()));
                        }

                        JToken YwNo = data["LastYwNo"];
                        if (YwNo != null && storeid != null)
                        {
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.LAST_ADDMONEY_NO, Convert.ToInt32(YwNo).ToString()));
                        }
                        JToken vipmoney = data["vipmoney"];
                        if (vipmoney != null && storeid != null)
                        {
                            list.Add(new Sysparms(Convert.ToInt32(storeid), Constants.VIP_MONEY, vipmoney.ToString()));
                        }
                        // Each object in the SaleParam array becomes one Sysparms through its
                        // JObject constructor.
                        JArray preferentialJsons = (JArray)data["SaleParam"];
                        if (preferentialJsons != null && preferentialJsons.Count > 0)
                            foreach (JObject preferJson in preferentialJsons)
                            {
                                list.Add(new Sysparms(preferJson));
                            }

                        //存储参数
                        CompareSynVersion.UpdateSysParams(list);
                        // 存储销售设置信息
                        {
                            // 获取后台设置
                            var sales = data["saleset"];
                            {
                                if (sales != null)
                                {
                                    salesetInfo setObj = sales.ToObject<salesetInfo>();

                                    if (storeid != null)
                                    {
                                        BaseService.UpdateSaleInfo(Convert.ToInt32(storeid), setObj);
                                    }
                                    else { BaseService.UpdateSaleInfo(-1, setObj); }
                                }
                            }
                        }


                    }
                    // Reached after any successful response, with or without data: the loading
                    // window takes over and this window closes as logged in.
                    Program.WindowLogLoading1 = new LogLoading1();
                    Program.WindowLogLoading1.Show();
                    if (Program.WindowLoginBG != null)
                    {
                        Program.WindowLoginBG.Close();
                    }
                    if (Program.WindowPCKeyBoard1 != null)
                    {
                        Program.WindowPCKeyBoard1.Close();
                    }
                    this.Close();
                }
                else
                {
                    //登录失败
                    LoginTips.Visibility = Visibility.Hidden;
                    CMessageBox.Show(msg);
                    return;
                }
            }
            else
            {
                // An empty response gets the generic failure text.
                LoginTips.Visibility = Visibility.Hidden;
                CMessageBox.Show("登录失败!");
                return;
            }
        }

        private void Button_ShortPanel(object sender, System.Windows.RoutedEventArgs e)
        {
            SwitchLoginMode(MainWindow.LoginMode.SHORT);
        }

        /// <summary>
        /// Hides all three mode bars and collapses both panels, then shows only those for the
        /// chosen mode. LOCAL reuses the short panel's user name and password fields but shows
        /// LocalBar. The bars are Hidden, so they keep their layout space; the panels are
        /// Collapsed, so they give theirs up.
        /// </summary>
        private void SwitchLoginMode(MainWindow.LoginMode mode)
        {
            this.loginMode = mode;
            // Chained assignment: each inner assignment yields Hidden, so all three bars receive
            // the same value.
            this.LocalBar.Visibility = (this.NormalBar.Visibility = (this.ShortBar.Visibility = Visibility.Hidden));
            this.NormalGridPanel.Visibility = (this.ShortGridPanel.Visibility = Visibility.Collapsed);
            if (mode == MainWindow.LoginMode.SHORT)
            {
                this.ShortGridPanel.Visibility = Visibility.Visible;
                this.ShortBar.Visibility = Visibility.Visible;
            }
            else
            {
                if (mode == MainWindow.LoginMode.NORMAL)
                {
                    this.NormalGridPanel.Visibility = Visibility.Visible;
                    this.NormalBar.Visibility = Visibility.Visible;

                }
                else
                {
                    if (mode == MainWindow.LoginMode.LOCAL)
                    {
                        this.ShortGridPanel.Visibility = System.Windows.Visibility.Visible;
                        this.LocalBar.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }


        private void Button_NormalPanel(object sender, System.Windows.RoutedEventArgs e)
        {
            SwitchLoginMode(MainWindow.LoginMode.NORMAL);
        }

        private void Button_LocalPanel(object sender, System.Windows.RoutedEventArgs e)
        {
            SwitchLoginMode(MainWindow.LoginMode.LOCAL);
        }
        private void Button_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnMinWindows(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// InitData is also called from LoginWindow_Loaded; it only sets fields and focus, so
        /// running it twice applies the same values again.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            InitData();
        }

        /// <summary>
        /// The login modes Button_Login chooses between.
        /// </summary>
        public enum LoginMode
        {
            SHORT,
            NORMAL,
            LOCAL
        }

        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitData();
            // Runs the update check off the UI thread. IsBackground keeps this thread from holding
            // the process open after Shutdown.
            thread = new Thread(new ThreadStart(InitBootService));
            thread.IsBackground = true;
            thread.Start();
            this.DataContext = this;
            this.Activate();
        }

        /// <summary>
        /// The login methods run synchronously on the UI thread, so the wait cursor covers the
        /// whole request and is reset after it returns.
        /// </summary>
        private void Button_Login(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            switch (loginMode)
            {
                case MainWindow.LoginMode.SHORT:
                    ShortLoginMethod();
                    break;
                case MainWindow.LoginMode.NORMAL:
                    NormalLoginMethod();
                    break;
                case MainWindow.LoginMode.LOCAL:
                    LocalLoginMethod();
                    break;
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;


        }

        /// <summary>
        /// Closing the window without a successful login, for example through Button_Close, shuts
        /// down the whole application. After a login only the background window is closed.
        /// </summary>
        private void LoginWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!IsLogin)
            {
                System.Windows.Application.Current.Shutdown();
            }
            else
            {
                if (Program.WindowLoginBG != null)
                {
                    Program.WindowLoginBG.Close();
                }
            }
        }


        /// <summary>
        /// Opens the registration address through the shell, which normally uses the default
        /// browser. Any failure to start it is ignored.
        /// </summary>
        private void BtnRegister_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.RegisterURI) { UseShellExecute = true });
            }
            catch
            { }
        }

        /// <summary>
        /// Same as the registration link, but for the password-reset address.
        /// </summary>
        private void BtnForgetPass_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.ForgetPassURI) { UseShellExecute = true });
            }
            catch
            { }
        }

        /// <summary>
        /// These handlers point the shared soft keyboard at the field that raised the event, so its
        /// keys type into that box.
        /// </summary>
        private void userName_FocusableChanged_1(object sender, RoutedEventArgs e)
        {
            Program.WindowPCKeyBoard1.input = userName;
        }

        private void pwdTxt_FocusableChanged_1(object sender, RoutedEventArgs e)
        {
            Program.WindowPCKeyBoard1.input = pwdTxt;
        }

        private void storeCodeTxt_FocusableChanged_1(object sender, RoutedEventArgs e)
        {
            Program.WindowPCKeyBoard1.input = storeCodeTxt;
        }

        private void storeUserCodeTxt_FocusableChanged_1(object sender, RoutedEventArgs e)
        {
            Program.WindowPCKeyBoard1.input = storeUserCodeTxt;
        }
        private void loginPwdNormalTxt_FocusableChanged_1(object sender, RoutedEventArgs e)
        {
            Program.WindowPCKeyBoard1.input = loginPwdNormalTxt;
        }

        /// <summary>
        /// Toggles the soft keyboard and repositions it each time it is shown.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (Program.WindowPCKeyBoard1.IsVisible)
            {
                Program.WindowPCKeyBoard1.Hide();
            }
            else
            {
                Program.WindowPCKeyBoard1.Show();
                AjustPoint();
            }
        }


        /// <summary>
        /// 设置键盘所在的位置
        /// </summary>
        private void AjustPoint()
        {
            //在屏幕上的位置  
            System.Windows.Point point = PointToScreen(new System.Windows.Point(0d, 0d));

            // 根据窗口位置，定义出软键盘放置的位置              
            System.Windows.Point point1 = new System.Windows.Point(point.X + 3, point.Y + this.ActualHeight);


            // The keyboard is placed just below the window's lower-left corner, 3 units to the
            // right. For example, a window whose origin maps to (100, 200) with ActualHeight 400
            // gives Left 103 and Top 600. PointToScreen returns physical pixels while Left and Top
            // use device-independent units, and the two agree only at 96 DPI.
            Program.WindowPCKeyBoard1.Left = point1.X;
            Program.WindowPCKeyBoard1.Top = point1.Y;
            //转换为物理坐标系  
            point1 = this.PointToScreen(point1);

            /*原来这点是坐标系的转换  
             WPF是以设备无关的单位来计算坐标系，即不管设备的分辨率是什么，其坐标以一个标准单位来计算  
             但实际上坐标系是分辨率相关的，故要将WPF的坐标转换为物理坐标  
             */
        }

    }


}
