/*
 * Identifies a member from a typed code or, when the box is empty, from an IC card, in one of two
 * modes set by the constructor. With type "INPUT_NEW_MEMBER" it only passes the code, plus the
 * card serial when read from a card, to Program.WindowMember and closes. In the default mode it
 * sets Program.main.meminfo after a status check, then reprices the sale and recalculates its
 * total. A timer handler can also poll the card reader and apply the member the same way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NordeRia.Utils;
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// MemberRead.xaml 的交互逻辑
    /// </summary>
    public partial class MemberRead : NordeRia.Controls.NewWindow
    {
        /// <summary>
        /// Its tick handler and 2-second interval are set up in Window_Loaded.
        /// </summary>
        System.Windows.Threading.DispatcherTimer readmembercardtimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Compared with "INPUT_NEW_MEMBER" to choose between registering a new card code and
        /// selecting a member for the sale.
        /// </summary>
        public string openType = "";

        public MemberRead()
        {
            InitializeComponent();
        }

        public MemberRead(string type)
        {
            openType = type;
            InitializeComponent();
        }

        void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            string searchcode = TxtUser.Text.Trim();
          
            if (openType == "INPUT_NEW_MEMBER")
            {
                if (!string.IsNullOrEmpty(searchcode))
                {
                    Program.WindowMember.ReAPPNewMemberCode = searchcode;
                    // A typed code has no card behind it, so the card id is cleared.
                    Program.WindowMember.ReAPPNewMemberID = "";
                }
                else
                {
                    // With an empty box the card reader is used; if no card is read, the previous
                    // values are kept.
                    NordeRia.Entity.memberinfo cardMember = ICCardService.ReadCard();
                    if (cardMember != null)
                    {
                        Program.WindowMember.ReAPPNewMemberCode = cardMember.code;
                        Program.WindowMember.ReAPPNewMemberID = ICCardService.getICCardSNR();
                    }
                }

                // The dialog closes in this mode whether or not a code was obtained.
                this.Close();
            }
            else
            {
                if (!string.IsNullOrEmpty(searchcode))
                {
                    memberinfo currentMember = new memberinfo();
                    if (ClientSynRequest.GetMemberinfo(searchcode, currentMember))
                    {
                        // A rejected member leaves the dialog open so another code can be tried.
                        if (MemberService.CheckMemberStatus(currentMember) < 0)
                            return;

                        Program.main.meminfo = currentMember.DeepClone();

                        Program.main.ReloadPriceByMember();
                        Program.main.CalculateTotalPrice();
                        this.Close();
                    }
                }
                else
                {
                    // The card result is assigned directly, so a failed read leaves no member
                    // selected.
                    Program.main.meminfo = ICCardService.ReadCard();
                    if (Program.main.meminfo != null)
                    {
                        if (MemberService.CheckMemberStatus(Program.main.meminfo) < 0)
                        {
                            // A rejected card member is cleared, so the sale is not priced for
                            // them.
                            Program.main.meminfo = null;
                            return;
                        }

                        Program.main.ReloadPriceByMember();
                        Program.main.CalculateTotalPrice();
                        this.Close();
                    }
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
            readmembercardtimer.Tick += new EventHandler(readmembercardtimer_Tick);
            readmembercardtimer.Interval = TimeSpan.FromSeconds(2);
            if (openType == "INPUT_NEW_MEMBER")
            {
                // The label changes so the input is read as a new member card number.
                txtMember.Text = "新会员卡号:";
            }
        }

        void readmembercardtimer_Tick(object sender, EventArgs e)
        {
            // Each tick tries the reader; a miss shows a message and leaves the dialog open for
            // the next tick.
            Program.main.meminfo = ICCardService.ReadCard();
            if (Program.main.meminfo != null)
            {

                Program.main.ReloadPriceByMember();
                Program.main.CalculateTotalPrice();
                this.Close();
            }
            else
            {
                Controls.CMessageBox.Show("卡号不对，请重新读会员卡！");
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
