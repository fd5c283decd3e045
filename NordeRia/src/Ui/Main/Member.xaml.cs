/*
 * Runs the member center: the cashier looks up a member by the code typed in the search box or
 * read from an IC card, then acts on that member. Top-up, points adjustment and points exchange
 * each open a modal child window, and the member is re-read from the server when that window
 * closes, so the balances shown stay current. Writing a new card and clearing a card go straight
 * through ICCardService after a Yes/No confirmation. btnfunc is set back to Cancel at the start of
 * each operation and set to Sure only when one finishes. ShortCutUse hands a copy of the member to
 * the main sale window and closes this window.
 */
using System;
using System.Windows;
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// Member.xaml 的交互逻辑
    /// 会员中心：查询会员、充值、积分调整、积分兑换、发卡、清卡
    /// </summary>
    public partial class Member : NewWindow
    {
        #region 属性定义
        /// <summary>
        /// Backing field for meminfo. It stays null until a lookup, a card read or a new-card
        /// lookup succeeds, and a failed lookup leaves the member already shown in place.
        /// </summary>
        private memberinfo m_meminfo;
        /// <summary>
        /// 当前会员
        /// </summary>
        public virtual memberinfo meminfo
        {
            get { return m_meminfo; }
            set
            {
                m_meminfo = value;
                NotifyPropertyChanged("meminfo");
            }
        }

        /// <summary>
        /// Each operation sets this back to Cancel when it starts. Only a confirmed points
        /// adjustment, card write, card clear or ShortCutUse sets it to Sure.
        /// </summary>
        private EnumButtonFunc m_btnfunc = EnumButtonFunc.Cancel;
        /// <summary>
        /// 子窗口操作结果
        /// </summary>
        public virtual EnumButtonFunc btnfunc
        {
            get { return m_btnfunc; }
            set
            {
                m_btnfunc = value;
                NotifyPropertyChanged("btnfunc");
            }
        }

        /// <summary>
        /// ShortCutNewCard empties this before it opens the MemberRead dialog and reads it again
        /// after the dialog closes. No code in this class sets it to anything else, so a non-empty
        /// value after the dialog comes from outside the class.
        /// </summary>
        private string m_ReAPPNewMemberCode = string.Empty;
        /// <summary>
        /// 新会员卡号
        /// </summary>
        public virtual string ReAPPNewMemberCode
        {
            get { return m_ReAPPNewMemberCode; }
            set
            {
                m_ReAPPNewMemberCode = value;
                NotifyPropertyChanged("ReAPPNewMemberCode");
            }
        }

        /// <summary>
        /// ShortCutNewCard empties this together with ReAPPNewMemberCode before each new-card
        /// attempt. The methods shown never read it.
        /// </summary>
        private string m_ReAPPNewMemberID = string.Empty;
        /// <summary>
        /// 新会员卡序列号
        /// </summary>
        public virtual string ReAPPNewMemberID
        {
            get { return m_ReAPPNewMemberID; }
            set
            {
                m_ReAPPNewMemberID = value;
                NotifyPropertyChanged("ReAPPNewMemberID");
            }
        }
        #endregion

        #region 方法集合
        public Member()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears any result left over from an earlier time the window was shown, then puts the
            // cursor in the search box so a scan or typed code goes there.
            btnfunc = EnumButtonFunc.Cancel;
            TxtMemberInfo.Focus();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Drops the global reference that PosMain.ShortCutMemberCenter sets, so nothing keeps
            // using this window after it has closed.
            Program.WindowMember = null;
        }

        /// <summary>
        /// 按卡号或手机号查询会员
        /// </summary>
        public bool LoadMember(string membercode)
        {
            // A fresh object is passed to GetMemberinfo to be filled. It replaces meminfo only
            // when the call returns true, so a failed search keeps the member already shown. The
            // search code may be a card number or a phone number.
            memberinfo info = new memberinfo();
            if (ClientSynRequest.GetMemberinfo(membercode, info))
            {
                meminfo = info;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 重新读取当前会员
        /// </summary>
        public void ReloadMember()
        {
            // Does nothing when no member is loaded or the code is empty. If the reload fails, the
            // old data stays on screen.
            if (meminfo != null && !string.IsNullOrEmpty(meminfo.code))
            {
                LoadMember(meminfo.code);
            }
        }

        /// <summary>
        /// 查询会员
        /// </summary>
        public void ShortCutSearch()
        {
            string searchcode = TxtMemberInfo.Text.Trim();
            // An all-blank entry is trimmed to empty and is refused with a warning before any
            // server call is made.
            if (string.IsNullOrEmpty(searchcode))
            {
                CMessageBox.Show(Constants.MemberInfoInputWarning);
                return;
            }
            LoadMember(searchcode);
        }

        /// <summary>
        /// 读会员卡
        /// </summary>
        public void ShortCutReadCard()
        {
            memberinfo info = ICCardService.ReadCard();
            // A null result from ReadCard leaves both the member and the search box unchanged. On
            // success the card's code is shown so the cashier can see which member was read.
            if (info != null)
            {
                meminfo = info;
                TxtMemberInfo.Text = info.code;
            }
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        public void ShortCutAddMoney()
        {
            if (meminfo == null)
            {
                CMessageBox.Show(Constants.MemberInfoNullTips);
                return;
            }
            // A negative result from CheckMemberVipMoney stops the top-up before the dialog opens.
            if (MemberService.CheckMemberVipMoney(true) < 0)
            {
                return;
            }
            btnfunc = EnumButtonFunc.Cancel;
            // Program.WindowMemberAddMoney refers to the dialog only while it is open and is
            // cleared right after. The member is then re-read so a changed balance shows.
            Program.WindowMemberAddMoney = new MemberAddMoney();
            Program.WindowMemberAddMoney.ShowDialog();
            Program.WindowMemberAddMoney = null;
            ReloadMember();
        }

        /// <summary>
        /// 会员积分调整
        /// </summary>
        public void ShortCutPoints()
        {
            if (meminfo == null)
            {
                CMessageBox.Show(Constants.MemberInfoNullTips);
                return;
            }
            btnfunc = EnumButtonFunc.Cancel;
            MemberPoints points = new MemberPoints();
            // Only an OK result from the points dialog marks the operation as done. The member is
            // re-read either way.
            if (points.ShowDialog() == true)
            {
                btnfunc = EnumButtonFunc.Sure;
            }
            ReloadMember();
        }

        /// <summary>
        /// 积分兑换
        /// </summary>
        public void ShortCutExchange()
        {
            btnfunc = EnumButtonFunc.Cancel;
            MemberExchange exchange = new MemberExchange();
            // Points exchange can run without a selected member. When one is selected, its code is
            // filled into the exchange window in advance.
            if (meminfo != null)
            {
                exchange.TxtMemberInfo.Text = meminfo.code;
            }
            exchange.ShowDialog();
            ReloadMember();
        }

        /// <summary>
        /// 发新卡：录入或读取新会员卡号，写入读卡器上的会员卡
        /// </summary>
        public void ShortCutNewCard()
        {
            btnfunc = EnumButtonFunc.Cancel;
            ReAPPNewMemberCode = string.Empty;
            ReAPPNewMemberID = string.Empty;
            MemberRead read = new MemberRead("INPUT_NEW_MEMBER");
            read.ShowDialog();
            // An empty code after the dialog means no new card number was given, so nothing is
            // written.
            if (string.IsNullOrEmpty(ReAPPNewMemberCode))
            {
                return;
            }
            string msg = "是否将会员卡号[" + ReAPPNewMemberCode + "]写入读卡器上的会员卡？";
            if (CMessageBox.Show(msg, "提示", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            // The card is written only after the cashier answers Yes. The same code is then put in
            // the search box and looked up, so meminfo shows the member for the new card when the
            // server returns one.
            ICCardService.WriteCard(ReAPPNewMemberCode);
            btnfunc = EnumButtonFunc.Sure;
            TxtMemberInfo.Text = ReAPPNewMemberCode;
            LoadMember(ReAPPNewMemberCode);
        }

        /// <summary>
        /// 清除会员卡，恢复为空白卡
        /// </summary>
        public void ShortCutRestoreCard()
        {
            btnfunc = EnumButtonFunc.Cancel;
            if (CMessageBox.Show("是否清除读卡器上的会员卡？", "提示", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            // Clears whatever card is on the reader and then re-reads the member that was already
            // loaded, which need not be the member of that card.
            ICCardService.RestoreCard();
            btnfunc = EnumButtonFunc.Sure;
            ReloadMember();
        }

        /// <summary>
        /// 将当前会员用于本单销售
        /// </summary>
        public void ShortCutUse()
        {
            if (meminfo == null)
            {
                CMessageBox.Show(Constants.MemberInfoNullTips);
                return;
            }
            // A negative status result, for example for a card that cannot be used, keeps the
            // member out of the sale and leaves this window open.
            if (MemberService.CheckMemberStatus(meminfo) < 0)
            {
                return;
            }
            // The sale window gets a deep clone, so later changes to this window's meminfo do not
            // reach the sale. Prices are recalculated for the member before CalculateTotalPrice
            // runs, because the total is added up from the repriced rows.
            Program.main.meminfo = meminfo.DeepClone();
            Program.main.ReloadPriceByMember();
            Program.main.CalculateTotalPrice();
            btnfunc = EnumButtonFunc.Sure;
            Close();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void ShortCutClose()
        {
            Close();
        }
        #endregion
    }
}
