/*
 * On-screen keypad dialog that applies a whole-order discount, given either as a percentage or as
 * an amount off. Every button click bubbles to LayoutRoot_Click, which passes it to
 * DiscountHandle. That method edits the input box or, for keyOk, turns the entry into a percentage
 * that is kept. A percentage below BaseService.GetMinDiscount needs a PaymentAuth dialog to
 * succeed before anything changes. On acceptance it rewrites item prices and the totals held by
 * Program.main and Program.WindowPayment, then closes with DialogResult true. Loading starts in
 * percentage mode; the two mode buttons or F1/F2 switch modes and reset the input.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NordeRia.Controls;
using NordeRia.Service;
using NordeRia.Entity;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// 优惠结算
    /// </summary>
    public partial class PaymentSettle
    {
        #region 属性&数据模型

        /// <summary>
        /// Backing field for Tips; the setter raises NotifyPropertyChanged so the prompt bound to
        /// it refreshes when SetTips changes the mode.
        /// </summary>
        private string m_Tips;
        public virtual string Tips
        {
            get { return m_Tips; }
            set
            {
                m_Tips = value;
                NotifyPropertyChanged("Tips");
            }
        }

        /// <summary>
        /// Default 10000; UserControl_Loaded copies it into input.MaxLength, and DiscountHandle
        /// checks it before each keypad insertion.
        /// </summary>
        public static readonly DependencyProperty TextMaxLenthProperty =
   DependencyProperty.Register("TextMaxLenth", typeof(int), typeof(PaymentSettle),
   new UIPropertyMetadata(10000));
        public static readonly DependencyProperty FontColorProperty =
     DependencyProperty.Register("FontColor", typeof(Brush), typeof(PaymentSettle),
   new UIPropertyMetadata(Brushes.Black));
        /// <summary>
        /// Chooses how keyOk reads cnum: as the percentage to pay (Discount) or as an amount to
        /// subtract from the total (Value).
        /// </summary>
        public EnumPaymentSettle enumsettle;
        /// <summary>
        /// Number parsed from the input on keyOk, read later by the repricing code in the same
        /// call.
        /// </summary>
        public decimal cnum;     

        #endregion

        /// <summary>
        /// When true, the next keypad character replaces the whole text instead of being inserted
        /// at the caret.
        /// </summary>
        private bool IsSelectAll = false;
        /// <summary>
        /// 构造
        /// </summary>
        public PaymentSettle()
        {
            InitializeComponent();
        }

        #region 控制函数
        /// <summary>
        /// 整单折扣
        /// </summary>
        /// <param name="bt"></param>
        private void DiscountHandle(Button bt)
        {
            // Named keys are tested first, and each returns early; any other button falls through
            // to the end, where its Content is inserted as text.
            var name = bt.Name;
            int CaretPosition = this.input.SelectionStart;

            if (name == "keyBackspace")
            {
                if (!string.IsNullOrEmpty(this.input.Text))
                {
                    // Deletes the character left of the caret, e.g. text "85" with the caret at 2
                    // becomes "8" with the caret at 1; at position 0 nothing happens.
                    CaretPosition = this.input.SelectionStart;
                    if (CaretPosition != 0)
                    {
                        this.input.Text =this.input.Text.Substring(0, CaretPosition - 1) +this.input.Text.Substring(CaretPosition);
                        CaretPosition--;                      
                        this.input.Focus();
                        this.input.Select(CaretPosition, 0);
                    }                                      
                }
                return;
            }

            if (name == "keyClear")
            {
                this.input.Clear();
                return;
            }
            if (name == "keySharp")
            {
                string text = this.input.Text;
                string content = bt.Content.ToString();
                CaretPosition = this.input.SelectionStart;
                // The label is inserted only while the text has no '.' and the caret is past the
                // start; the caret is then moved to the end of the text.
                if (!text.Contains(".") && CaretPosition != 0)
                {
                    this.input.Text = this.input.Text.Substring(0, CaretPosition) + content + this.input.Text.Substring(CaretPosition);

                    CaretPosition++;                  
                    this.input.SelectionStart = this.input.Text.Length;
                    return;
                }
                return;
            }

            if (name == "keyOk")
            {
                string result = this.input.Text;
                // An empty entry does nothing, and a zero or negative number is ignored in the
                // same way, leaving the dialog open.
                if (result == string.Empty)
                {
                    return;
                }               
              
                cnum = decimal.Parse(input.Text);

                if (cnum <= 0)
                {
                    return;
                }
                decimal discount = 0;
               switch (enumsettle)
                {
                    case EnumPaymentSettle.Discount:

                        // In Discount mode the entry already is the percentage kept, e.g. 85 means
                        // paying 85% of each price.
                        discount = cnum;
                        
                        break;
                    case EnumPaymentSettle.Value:
                        // An amount larger than the total is ignored, so the price cannot go
                        // negative.
                        if (cnum > Program.WindowPayment.totalprice)
                        {
                            return;
                        }

                        // Converts the amount off into the percentage kept, e.g. total 200 and 30
                        // off gives (200 − 30) / 200 × 100 = 85.00.
                        discount = Math.Round((Program.WindowPayment.totalprice - cnum) / Program.WindowPayment.totalprice * 100,2);

                        break;
                    default:
                        break;
                } 


                
                // A percentage below this minimum is deeper than allowed without authorisation;
                // the same percentage is used whichever mode produced it.
                decimal minDiscount = BaseService.GetMinDiscount();
                if (discount < minDiscount)
                {
                    string str = Constants.PaymentSettleAuth;
                    CMessageBoxResult cb = CMessageBox.Show(str, "提示", CMessageBoxButton.YesNO);
                    // Answering No, or a failed or cancelled authorisation, falls through to the
                    // final return, so nothing changes and the keypad stays open.
                    if (cb == CMessageBoxResult.Yes)
                    {
                        // The computed percentage is sent as the discount for the online check.
                        Program.WindowPaymentAuth = new PaymentAuth(Service.EnumAuthHandle.discount, discount.ToString(), "");
                        bool? authorised = Program.WindowPaymentAuth.ShowDialog();                       
                        if (authorised == true)
                        {
                            switch (enumsettle)
                            {
                                case EnumPaymentSettle.Discount:
                                    // Eligible items are repriced and the order total is then
                                    // taken from Program.main.CalculateTotalPrice, which
                                    // overwrites this first estimate.
                                    decimal discountPrice = Program.WindowPayment.totalprice * cnum / 100;

                                    foreach (BillItems v in Program.main.MBillItemsList)
                                    {
                                        // Only items whose PriceChange is "1" or "on" are
                                        // repriced; promotional items are also skipped unless
                                        // promotionPercent is "Y".
                                        if (v.PriceChange == "1" || v.PriceChange == "on")
                                        {
                                            if (v.IsPromo && Program.SysParainfo.promotionPercent != "Y")
                                                continue;
                                            if (v.IsPromo)
                                            {
                                                // Promotional items are discounted from their
                                                // current GoodsPrice, so the percentage stacks on
                                                // the promotion price; other items start again from
                                                // Sellprice.
                                                v.GoodsPrice = Math.Round(v.GoodsPrice * cnum / 100, 3);
                                            }
                                            else
                                            {
                                                v.GoodsPrice = Math.Round(v.Sellprice * cnum / 100, 3);
                                            }
                                            v.Caluate();
                                            
                                        }
                                    }
                                    Program.main.CalculateTotalPrice();
                                    discountPrice = Program.main.totalprice;
                                    Program.WindowPayment.detail.total = discountPrice;
                                    Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                                    Program.WindowPayment.sell.total = discountPrice;
                                    Program.WindowPayment.sell.duein = discountPrice;



                                    break;
                                case EnumPaymentSettle.Value:

                                    // Value mode leaves item prices alone and only lowers the
                                    // payment totals by the amount entered.
                                    discountPrice = Program.WindowPayment.totalprice - cnum;

                                    Program.WindowPayment.detail.total = discountPrice;
                                    Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                                    Program.WindowPayment.sell.total = discountPrice;
                                    Program.WindowPayment.sell.duein = discountPrice;

                                    break;
                                default:
                                    break;
                            }

                            // Stored as a fraction, e.g. 85 becomes 0.85.
                            Program.WindowPayment.discount = discount / 100;                           
                            this.DialogResult = true;
                            this.Close();
                            return;
                        }
                    }                    
                }
                else
                {
                    switch (enumsettle)
                    {
                        case EnumPaymentSettle.Discount:
                            decimal discountPrice = Program.WindowPayment.totalprice * cnum / 100;

                            foreach (BillItems v in Program.main.MBillItemsList)
                            {
                                if (v.PriceChange == "1" || v.PriceChange == "on")
                                {
                                    if (v.IsPromo && Program.SysParainfo.promotionPercent != "Y")
                                        continue;
                                    if (v.IsPromo)
                                    {
                                        v.GoodsPrice = Math.Round(v.GoodsPrice * cnum / 100, 3);
                                    }                                    
                                    else
                                    {
                                        // Without member info, non-promotional items are simply
                                        // repriced from Sellprice, as in the authorised branch.
                                        if (Program.main.meminfo != null)
                                        {
                                            //独立整单时会员价优先
                                            if (Program.SysParainfo.memberPercent == "2")
                                            {
                                                // With memberPercent "2" the percentage applies on
                                                // top of the current price, e.g. GoodsPrice 8 at 90
                                                // gives 7.2.
                                                v.GoodsPrice = Math.Round(v.GoodsPrice * cnum / 100, 3);                                                
                                            }
                                            else
                                            {
                                                var resultprice = Math.Round(v.Sellprice * cnum / 100, 3);
                                                // Otherwise the lower price wins, e.g. Sellprice 10,
                                                // GoodsPrice 8, 90% gives 9, so 8 is kept.
                                                v.GoodsPrice = v.GoodsPrice > resultprice ? resultprice : v.GoodsPrice;
                                            }
                                        }
                                        else
                                        {
                                            v.GoodsPrice = Math.Round(v.Sellprice * cnum / 100, 3);
                                        }
                                    }

                                    
                                    v.Caluate();
                                    
                                }
                            }
                            Program.main.CalculateTotalPrice();
                            discountPrice = Program.main.totalprice;
                            Program.WindowPayment.detail.total = discountPrice;
                            Program.WindowPayment.sell.total = discountPrice;
                            Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                            Program.WindowPayment.sell.duein = discountPrice;



                            break;
                        case EnumPaymentSettle.Value:

                            discountPrice = Program.WindowPayment.totalprice - cnum;

                            Program.WindowPayment.detail.total = discountPrice;
                            Program.WindowPayment.sell.total = discountPrice;
                            Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                            Program.WindowPayment.sell.duein = discountPrice;

                            break;
                        default:
                            break;
                    } 

                    Program.WindowPayment.discount = discount / 100;                  
                    this.DialogResult = true;
                    this.Close();
                    return;
                }
                // Reached only when authorisation was declined or failed; the dialog stays open
                // for another entry.
                return;
            }

            if (name == "CancelBtn")
            {
                this.Close();
                return;
            }

            // Input at TextMaxLenth characters ignores further keys; below it, the label is
            // inserted at the caret and the caret moves one place right.
            var insertstr = bt.Content.ToString();         
            if (this.input.Text.Length < TextMaxLenth)
            {
                string str = this.input.Text.Substring(0, CaretPosition) + insertstr + this.input.Text.Substring(CaretPosition);
                if (IsSelectAll)
                {
                    this.input.Text = insertstr;
                    this.input.Focus();
                    this.input.Select(CaretPosition, 0);
                }
                else
                {
                    this.input.Text = str;
                    CaretPosition++;                  
                    this.input.Focus();
                    this.input.Select(CaretPosition, 0);
                }
                IsSelectAll = false;
            }
        }
        #endregion

        #region 事件处理函数
        /// <summary>
        /// 键盘按键命令处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LayoutRoot_Click(object sender, RoutedEventArgs e)
        {
            // Click is a routed event, so a single handler on the layout root receives the keypad
            // buttons; sources that are not buttons are ignored.
            Button bt = e.OriginalSource as Button;
            if (bt != null)
            {

                DiscountHandle(bt);
            }
        }
        /// <summary>
        /// 输入数值大小
        /// </summary>
        public int TextMaxLenth
        {
            get { return (int)GetValue(TextMaxLenthProperty); }
            set { SetValue(TextMaxLenthProperty, value); }
        }

        public Brush FontColor
        {
            get { return (Brush)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            input.MaxLength = TextMaxLenth;
            this.DataContext = this;
            // Each load starts in percentage mode, whatever mode was last used.
            this.enumsettle = EnumPaymentSettle.Discount;
            SetTips();
        }
        /// <summary>
        /// 设置提示
        /// </summary>
        private void SetTips()
        {
            // Switching mode clears the entry and sets the range: 0–99 for a percentage, up to
            // 9999999999 with 2 decimal places for an amount.
            switch (this.enumsettle)
            {
                case EnumPaymentSettle.Discount:
                    Tips = Constants.WelcomePaymentSettleDiscount;
                    this.input.Maximum = 99;
                    this.input.Minimum = 0;
                    this.input.Text = string.Empty;
                    break;
                case EnumPaymentSettle.Value:
                    Tips = Constants.WelcomePaymentSettleValue;
                    this.input.Maximum = 9999999999;
                    this.input.Minimum = 0;
                    this.input.DecimalPlaces = 2;
                    this.input.Text = string.Empty;
                    break;
                default:
                    break;
            }  
        }
        #endregion

        #region 按钮切换

        //折扣
        private void BtnDiscount_Click(object sender, RoutedEventArgs e)
        {
            this.BtnDiscount.Background = Brushes.LightBlue;
            this.BtnValue.Background = Brushes.Gray;            
            this.enumsettle = EnumPaymentSettle.Discount;
            SetTips();
            input.Focus();
        }
        //金额
        private void BtnValue_Click(object sender, RoutedEventArgs e)
        {
            this.BtnDiscount.Background = Brushes.Gray;
            this.BtnValue.Background = Brushes.LightBlue;            
            this.enumsettle = EnumPaymentSettle.Value;
            SetTips();
            input.Focus();
        }
        #endregion

        private void NewWindow_KeyDown_1(object sender, KeyEventArgs e)
        {

            // F1 and F2 do the same as clicking the percentage and amount buttons, including the
            // colour swap and input reset; other keys are ignored here.
            switch (e.Key)
            {
                case Key.F1:
                    this.BtnDiscount_Click(sender, null);
                    break;
                case Key.F2:
                    this.BtnValue_Click(sender, null);
                    break;
                default:
                    break;
            }

        }
    }
}
