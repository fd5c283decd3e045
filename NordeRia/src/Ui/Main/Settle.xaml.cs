/*
 * Runs a keypad dialog that edits the main window's current bill item in one of three modes: a
 * percentage discount, a new unit price, or a quantity. On load the window becomes its own data
 * context, caps the input length and sets the prompt and numeric range for the mode. Every keypad
 * button's click reaches one handler, which picks the action by the button's Name, and any other
 * button's content is inserted as typed text. Confirming parses the text and checks it against the
 * item's minimum price and the lowest allowed discount, asking for another user's authorisation
 * when needed. It then writes the item and has the main window refresh its rows and total.
 */
using System;
using System.Windows.Controls;
using NordeRia.Controls;
using NordeRia.Entity;
using System.Linq;
using System.Windows.Media;


namespace NordeRia.Ui.Main
{
    public partial class Settle : NewWindow
    {
        /// <summary>
        /// Dialog caption, set from the constructor; the setter raises a change notification so
        /// bindings on this window pick up the new text.
        /// </summary>
        public virtual string title
        {
            get { return m_title; }
            set { m_title = value; NotifyPropertyChanged("title"); }
        }
        /// <summary>
        /// Prompt or warning shown to the user; SetTips fills it per mode on load, and the confirm
        /// path overwrites it with a warning when input is rejected.
        /// </summary>
        public virtual string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; NotifyPropertyChanged("Tips"); }
        }

        /// <summary>
        /// Upper bound on the number of characters in the input, default 10000; it is copied to the
        /// input's MaxLength on load and also stops keypad typing once reached.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TextMaxLenthProperty =
        System.Windows.DependencyProperty.Register(
            "TextMaxLenth",
            typeof(int),
            typeof(Settle),
            new System.Windows.UIPropertyMetadata(10000));
        public int TextMaxLenth
        {
            get { return (int)this.GetValue(TextMaxLenthProperty); }
            set { this.SetValue(TextMaxLenthProperty, value); }
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        public static readonly System.Windows.DependencyProperty FontColorProperty =
        System.Windows.DependencyProperty.Register(
            "FontColor",
            typeof(Brush),
            typeof(Settle),
            new System.Windows.UIPropertyMetadata(System.Windows.Media.Brushes.Black));


        /// <summary>
        /// 字体颜色
        /// </summary>
        public Brush FontColor
        {
            get { return (Brush)this.GetValue(FontColorProperty); }
            set { this.SetValue(FontColorProperty, value); }
        }

        string m_title;
        string m_Tips;
        /// <summary>
        /// Mode chosen by the caller; it drives both the prompt and range in SetTips and which
        /// branch runs on confirm.
        /// </summary>
        public EnumSettle enumsettle;
        /// <summary>
        /// Last confirmed value, read as a percentage in Discount mode, a unit price in PriceChange
        /// mode, or a quantity in Number mode.
        /// </summary>
        public decimal cnum;
        /// <summary>
        /// When true, the next keypad character replaces the whole text instead of being inserted;
        /// it is reset to false after each insertion.
        /// </summary>
        bool IsSelectAll;
        #region Constructor

        /// <summary>
        /// Only stores the mode and caption; the prompt and input range are set later in the Loaded
        /// handler, once the input control is ready.
        /// </summary>
        public Settle(EnumSettle enums, string title)
        {
            InitializeComponent();
            this.enumsettle = enums;
            this.title = title;
            
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Receives every button click bubbling up from the layout root, so buttons are told apart
        /// by Name rather than by separate handlers.
        /// </summary>
        private void LayoutRoot_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // 找到按钮事件源
            Button button = e.OriginalSource as Button;
            if (button == null)
                return;

            string key = button.Name;
            // Caret position is read before any branch, and the plain-character branch at the end
            // inserts at this index.
            int index = input.SelectionStart;//指针位置
            if (key == "keyBackspace")
            {
                if (!string.IsNullOrEmpty(input.Text))
                {
                    index = input.SelectionStart;
                    if (index != 0)
                    {
                        // Removes the single character before the caret, e.g. text "123" with
                        // caret at 2 becomes "13", and the caret is put back at 1; at position 0
                        // nothing is removed.
                        input.Text = input.Text.Substring(0, index - 1) + input.Text.Substring(index);
                        index = index - 1;
                        input.Focus();
                        input.Select(index, 0);
                        return;
                    }
                }
                return;
            }
            else if (key == "keyClear")
            {
                input.Clear();
                return;
            }
            else if (key == "keySharp")
            {
                string indexText = input.Text;
                string pointText = button.Content.ToString();
                index = input.SelectionStart;
                // A decimal point is accepted only once and never as the first character, so "5"
                // can become "5." but an empty field or "5.2" is left unchanged.
                if (!indexText.Contains(".") && index!=0)
                {
                    input.Text = input.Text.Substring(0, index) + pointText + input.Text.Substring(index);
                    index = index + 1;
                    // After inserting the point the caret jumps to the end of the text, not to
                    // just after the point.
                    input.SelectionStart = input.Text.Length;
                    return;
                }
                return;
            }
            else if (key == "keyOk")
            {
                // Blank input on confirm does nothing and leaves the dialog open.
                if (input.Text.Trim() == string.Empty)
                {
                    return;
                }

                cnum = decimal.Parse(input.Text);
                // Zero or negative values show a warning and keep the dialog open so the user can
                // retype.
                if (cnum <= 0)
                {
                    Tips = Constants.NumberLowerZeroWarning;
                    return;
                }

                // Checks below read the minimum and selling price from this item, while the writes
                // go through the main window's current item reference.
                BillItems item = Program.main.CurrentBillItem;
                //修改操作
                switch (enumsettle)
                {
                    case EnumSettle.Discount:

                        // Discount is a percentage of the selling price: with Sellprice 50 and
                        // input 80 the new price is 40, rejected if the item's minimum price is
                        // above 40.
                        if (item.Minprice > (item.Sellprice * cnum / 100))
                        {
                            Tips = Constants.DiscountLowPriceWarning;
                            return;
                        }

                        // Inputs below the lowest discount allowed for the current user need
                        // authorisation; choosing No closes the dialog without changing the item.
                        decimal d = BaseService.GetMinDiscount();
                        if (cnum < d)
                        {
                            string str = "您此次的折扣【"+cnum.ToString()+"】低于权限允许的最低折扣【"+d.ToString()+"】，是否选择他人授权？";
                            CMessageBoxResult Auth= CMessageBox.Show(str, "提示", CMessageBoxButton.YesNO);
                            if (Auth == CMessageBoxResult.Yes)
                            {
                                Program.WindowPaymentAuth = new PaymentAuth(Service.EnumAuthHandle.discount, cnum.ToString(), "");
                                bool? dialog = Program.WindowPaymentAuth.ShowDialog();
                                // Only a dialog result of true applies the change; any other
                                // result returns and leaves this window open for another try.
                                if (dialog == true)
                                {
                                    decimal price = Program.main.CurrentBillItem.Sellprice * cnum / 100;
                                    Program.main.CurrentBillItem.GoodsPrice = Math.Round(price, 3);
                                    Program.main.CurrentBillItem.Caluate();
                                    Program.main.UpdateBillItems(Program.main.CurrentBillItem, false);
                                    Program.main.CalculateTotalPrice();
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else{
                                this.Close();
                                return;
                            }

                        }
                        else
                        {
                            // Same update as the authorised path: price rounded to three decimals,
                            // item recalculated, its row refreshed and the bill total recomputed.
                            decimal _price = Program.main.CurrentBillItem.Sellprice * cnum / 100;
                            Program.main.CurrentBillItem.GoodsPrice = Math.Round(_price, 3);
                            Program.main.CurrentBillItem.Caluate();
                            Program.main.UpdateBillItems(Program.main.CurrentBillItem, false);
                            Program.main.CalculateTotalPrice();
                        }
                        break;
                    case EnumSettle.PriceChange:

                        // In this mode the input is the new unit price itself, so it is compared
                        // directly with the item's minimum price.
                        if (item.Minprice > cnum)
                        {
                            Tips = Constants.DiscountLowPriceWarning;
                            return;
                        }
                        // The implied discount is taken against the item's current goods price,
                        // not its selling price: current price 40 and new price 30 give 75.00.
                        decimal discount = Math.Round(cnum / item.GoodsPrice * 100, 2);
                        decimal minDiscount = BaseService.GetMinDiscount();
                        if (discount < minDiscount)
                        {
                            string str = "您此次的折扣【" + discount.ToString() + "】低于权限允许的最低折扣【" + minDiscount.ToString() + "】，是否选择他人授权？";
                            CMessageBoxResult Auth = CMessageBox.Show(str, "提示", CMessageBoxButton.YesNO);
                            if (Auth == CMessageBoxResult.Yes)
                            {
                                Program.WindowPaymentAuth = new PaymentAuth(Service.EnumAuthHandle.discount, discount.ToString(), "");
                                bool? dialog = Program.WindowPaymentAuth.ShowDialog();
                                if (dialog == true)
                                {
                                    // The typed price is stored unrounded, unlike the Discount
                                    // branch.
                                    Program.main.CurrentBillItem.GoodsPrice = cnum;
                                    Program.main.CurrentBillItem.Caluate();
                                    Program.main.UpdateBillItems(Program.main.CurrentBillItem, false);
                                    Program.main.CalculateTotalPrice();
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                this.Close();
                                return;
                            }
                        }
                        else
                        {
                            Program.main.CurrentBillItem.GoodsPrice = cnum;
                            Program.main.CurrentBillItem.Caluate();
                            Program.main.UpdateBillItems(Program.main.CurrentBillItem, false);
                            Program.main.CalculateTotalPrice();
                        }
                        
                        break;
                    case EnumSettle.Number:
                        // Return trades store the quantity as negative, e.g. input 2 becomes -2;
                        // for any other trade type the quantity is left as it was but the item is
                        // still recalculated.
                        switch (Program.main.type)
                        {
                            case Service.tradetype.sale:
                                Program.main.CurrentBillItem.GoodsNum = cnum;
                                break;
                            case Service.tradetype.retreat:
                                Program.main.CurrentBillItem.GoodsNum = -cnum;
                                break;
                        }
                        Program.main.CurrentBillItem.Caluate();
                        Program.main.UpdateBillItems(Program.main.CurrentBillItem, false);
                        Program.main.CalculateTotalPrice();
                        break;
                }

                // Reached only after a successful update in any mode; rejected input returns
                // earlier and keeps the dialog open.
                this.Close();
                return;
            }
            else if (key == "CancelBtn")
            {
                this.Close();
                return;
            }
            // Any other button is treated as a character key and its content is inserted at the
            // saved caret position, provided the text is still shorter than TextMaxLenth.
            string text = button.Content.ToString();
            if (input.Text.Length < this.TextMaxLenth)
            {
                string selectText = input.Text.Substring(0, index) + text + input.Text.Substring(index);
                if (IsSelectAll)
                {
                    input.Text = text;
                    input.Focus();
                    input.SelectionStart = input.Text.Length;
                }
                else
                {
                    input.Text = selectText;
                    input.Focus();
                    // The caret is moved to the end of the text after insertion, whatever position
                    // the character was inserted at.
                    input.SelectionStart = input.Text.Length;
                }
                IsSelectAll = false;
            }
        }

        /// <summary>
        /// Sets the prompt and numeric range for the mode: price and quantity allow 0 to 99999 with
        /// two decimal places, while discount allows 0 to 99 and leaves DecimalPlaces unchanged.
        /// </summary>
        private void SetTips()
        {
            switch (enumsettle)
            {
                case EnumSettle.PriceChange:
                    Tips = Constants.WelcomeSettleValue;
                    input.Maximum = 99999;
                    input.Minimum = 0;
                    input.DecimalPlaces = 2;
                    break;
                case EnumSettle.Discount:
                    Tips = Constants.WelcomeSettleDiscount;
                    input.Maximum = 99;
                    input.Minimum = 0;
                    break;
                case EnumSettle.Number:
                    Tips = Constants.WelcomeSettleNumber;
                    input.Maximum = 99999;
                    input.Minimum = 0;
                    input.DecimalPlaces = 2;
                    break;
            }
        }

        #endregion


        /// <summary>
        /// Runs once the window is loaded, so the input control exists before its limits are set.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            input.MaxLength = TextMaxLenth;
            // Makes this window the binding source so bindings to title, Tips, TextMaxLenth and
            // FontColor resolve against it.
            this.DataContext = this;
            SetTips();
        }
    }
}
