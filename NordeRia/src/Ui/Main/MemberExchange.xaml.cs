/*
 * Lets an operator look up a member, list the gifts that can be bought with points, tick some of
 * them and exchange them. ShortCutSearch fills MemberExchangeInfoList and meminfo from the server.
 * ShortCutExchange totals the ticked gifts' points, checks them against the member's usable
 * points, asks for confirmation and then sends one exchange request per ticked gift.
 * ExchangeSelectConverter maps each gift's numeric select flag to and from a check box state.
 * Window_Loaded must run first, since it creates the list and the member object the other methods
 * fill.
 */
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// MemberExchange.xaml 的交互逻辑
    /// 积分兑换
    /// </summary>
    public partial class MemberExchange : NewWindow
    {
        #region 属性定义
        public memberinfo m_meminfo;
        /// <summary>
        /// The setter raises change notification so bound controls refresh when a new member object
        /// is assigned.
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

        public ObservableCollection<MemberExchangeInfo> MemberExchangeInfoList { get; set; }
        #endregion

        #region 方法集合
        public MemberExchange()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is created here and not in the constructor, so searching and exchanging
            // depend on the window having loaded.
            MemberExchangeInfoList = new ObservableCollection<MemberExchangeInfo>();
            NotifyPropertyChanged("MemberExchangeInfoList");
            meminfo = new memberinfo();
        }
        /// <summary>
        /// 查询可兑换会员商品
        /// </summary>
        public void ShortCutSearch()
        {
            string memInfo = TxtMemberInfo.Text.Trim();
            if (!string.IsNullOrEmpty(memInfo))
            {
                // Old results are cleared before the lookup fills the same list and member object.
                MemberExchangeInfoList.Clear();
                //查询会员余额，可兑换的商品
                ClientSynRequest.GetMemberExchange(memInfo, meminfo, MemberExchangeInfoList);
            }
            else
            {
                CMessageBox.Show(Constants.MemberInfoInputWarning);
            }
        }
        /// <summary>
        /// 发送兑换指令
        /// </summary>
        public void ShortCutExchange()
        {
                  // Ticked gifts are those with select above zero; the converter only ever writes
                  // 0 or 1.
                  int selectCount= MemberExchangeInfoList.Where(c => c.select > 0).ToList().Count;
                  if (selectCount <= 0)
                  {
                      CMessageBox.Show(Constants.SelectProductBeforeExchange);
                      return;
                  }
                  decimal sumPoints = MemberExchangeInfoList.Where(c => c.select > 0).ToList().Sum(c => c.needcount);
                  // Example: gifts needing 30 and 50 points cost 80, so with 70 usable points
                  // nothing is sent.
                  if (sumPoints > meminfo.useablepoint)
                  {
                      CMessageBox.Show(Constants.PointsNotEnoughPay);
                      return;
                  }
                  string msg = "当前已选择[" + selectCount + "]件礼品，需要消耗[" + sumPoints + "]积分，是否继续？";
                  CMessageBoxResult resultMsgBox = CMessageBox.Show(msg, "提示", CMessageBoxButton.YesNO);
                  if (resultMsgBox == CMessageBoxResult.Yes)
                  {
                      decimal usePoints = 0;//共兑换的积分
                      int failRowNo = 0;   //出现错误的行号
                      // Requests go one gift at a time and stop at the first failure; gifts
                      // exchanged before that failure are not undone.
                      foreach (MemberExchangeInfo items in this.MemberExchangeInfoList)
                      {
                          if (items.select == 1)
                          {
                              if (ClientSynRequest.UpdateMemberExchange(meminfo, items))
                              {
                                  usePoints += items.needcount;
                              }
                              else
                              {
                                  failRowNo = items.rowno;
                                  break; 
                              }
                          }
                      }
                      string msgtoshow = string.Empty;
                      if (usePoints > 0)
                      {
                           msgtoshow = "兑换已完成，共消耗[" + usePoints + "]积分！";
                           // Only the points of gifts that succeeded are deducted from the local
                           // balance. With 100 usable points and gifts of 30 and 50 both
                           // succeeding, 20 remain.
                           meminfo.useablepoint = meminfo.useablepoint - Convert.ToInt32(usePoints);
                      }
                      if (failRowNo > 0)
                      {
                          // The failure is reported by the gift's row number and appended after
                          // any success message.
                          msgtoshow += "\r\n第[" + failRowNo + "]条商品兑换失败！";
                      }
                      CMessageBox.Show(msgtoshow);
                  }
        }

        #endregion

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

    /// <summary>
    /// 礼品勾选：select 为 1 时勾选，取消勾选为 0
    /// </summary>
    public class ExchangeSelectConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, or any value other than "1", shows as unticked.
            return value != null && value.ToString() == "1";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A ticked box maps back to 1, and anything else maps back to 0.
            return (value is bool && (bool)value) ? 1 : 0;
        }
    }
}
