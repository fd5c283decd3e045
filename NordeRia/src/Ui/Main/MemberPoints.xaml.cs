/*
 * Adds or deducts points for the member selected in Program.WindowMember. The combo box picks the
 * direction, the number and remark are checked locally, and the values are sent as form fields to
 * the server's points endpoint. Only a reply with type "1" confirms success and closes the dialog
 * with a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NordeRia.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// MemberPoints.xaml 的交互逻辑
    /// </summary>
    public partial class MemberPoints : NordeRia.Controls.NewWindow
    {
        #region '属性'
        public virtual string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; this.NotifyPropertyChanged("Tips"); }
        }
        private string m_Tips = string.Empty;
        #endregion

        public MemberPoints()
        {
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is its own data context so Tips binds, while the amount-due box binds to
            // the member window.
            this.DataContext = this;
            TxtDuein.DataContext = Program.WindowMember;
            // The first combo entry is preselected, so a direction is always chosen.
            combopoints.SelectedIndex = 0;
            Tips = NordeRia.Constants.MemberPointsWarning;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            if (Program.WindowMember.meminfo != null)
            {
                // The raw text is what gets sent to the server as the score; parsing only
                // validates it.
                string scores = TxtNow.Text;
                decimal score;
                // Non-numeric text and a zero amount are rejected with a tip.
                if (string.IsNullOrEmpty(scores) || !decimal.TryParse(scores, out score) || score == 0)
                {
                    Tips = NordeRia.Constants.NumberLowerZeroWarning;
                    return;
                }
                else
                {
                    // A deduction cannot exceed the member's current total; with 50 points,
                    // deducting 80 is refused.
                    if (combopoints.Text == "减少积分" && Program.WindowMember.meminfo.totalpoint < score)
                    {

                        Tips = NordeRia.Constants.MemberPointsLowerZeroWarning;
                        return;
                    }
                }

                string userid = BaseService.GetLoginUserId();
                string storeid = BaseService.GetLoginStoreId();
                string cashier = BaseService.GetLoginCode();//是需要传入Code
                string membercode = Program.WindowMember.meminfo.code;
                // Any combo text other than the add entry is sent as "decrease".
                string operation =combopoints.Text == "新增积分" ? "increase" : "decrease";
                string remark = TxtRemark.Text;

                string url = NordeRia.Constants.SERVER_URL + "/memberinfo/integralop.do";
                string retval = NordeRia.Utils.HttpUtils.request(url,
                    new string[] { "userid", "storeid", "cashier", "membercode", "operation", "score", "remark" },
                    new string[] { userid, storeid, cashier, membercode, operation, scores, remark }
                    );
                // A null response shows nothing and leaves the dialog open.
                if (retval != null)
                {
                    JObject jo = (JObject)JsonConvert.DeserializeObject(retval);
                    string type = ((Newtonsoft.Json.Linq.JValue)jo["type"]).ToString();
                    string msg = ((Newtonsoft.Json.Linq.JValue)jo["msg"]).ToString();
                    if ("1".Equals(type))
                    {
                        NordeRia.Controls.CMessageBox.Show("会员积分操作成功！");
                        // Setting DialogResult to true reports success to the caller of
                        // ShowDialog.
                        this.DialogResult = true;
                        this.Close();
                    }
                    else
                    {
                        NordeRia.Controls.CMessageBox.Show("积分调整失败！请检查输入信息是否正确！");
                    }

                }
               
            }
        }
    }
}
