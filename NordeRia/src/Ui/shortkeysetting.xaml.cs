/*
 * Window for arranging function buttons across grid slots, assigning a keyboard key to each, and
 * saving the result for the login store. On load it sets itself as the DataContext and calls
 * ShortCutKeyService.BuildKeys. It then loads the saved rows, or the defaults when none are saved,
 * and attaches focus, key and mouse handlers to each TextBox in grid1. SettingPanel1 with
 * UserFunPanel enabled is the arranging mode, where slots are selected and swapped. SettingPanel2
 * is the key-entry mode: tb_KeyDown writes a key name into a box, and TextBox_TextChanged
 * validates it and stores it or reverts it. ShortCutSave flattens shortcutkeyinfoList into
 * parmlist rows on a worker thread and waits for it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NordeRia.Entity;
using System.Threading;
using NordeRia.Service;
using NordeRia.Controls;

namespace NordeRia.Ui
{
    /// <summary>
    /// ShortKeySetting.xaml 的交互逻辑
    /// </summary>
    public partial class ShortKeySetting : NewWindow
    {
        /// <summary>
        /// Text of the prompt shown to the user; the setter raises the change notification so the
        /// bound display updates.
        /// </summary>
        private string m_Tips=string.Empty;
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
        /// Backing stores for the bound lists; the public setters below raise change notifications.
        /// </summary>
        private ObservableCollection<shortcutkeyinfo> m_shortcutkeyinfoList { get; set; }
        private ObservableCollection<Sysparms> m_parmlist { get; set; }
        public ObservableCollection<shortcutkeyinfo> shortcutkeyinfoList
        {
            get { return m_shortcutkeyinfoList; }
            set
            {
                m_shortcutkeyinfoList = value;
                NotifyPropertyChanged("shortcutkeyinfoList");
            }
        }

        public ObservableCollection<Sysparms> parmlist
        {
            get { return m_parmlist; }
            set
            {
                m_parmlist = value;
                NotifyPropertyChanged("parmlist");
            }
        }

        public ShortKeySetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Id of the slot highlighted by Command_Fun_Execute, used as the first side of a swap in
        /// ShortCutKeyCommand_Execute; it starts at slot 1.
        /// </summary>
        public int selectedSlotId = 1;
        /// <summary>
        /// Both collections must exist before DataContext is set and before BindShortKeyInitial
        /// fills shortcutkeyinfoList, so bindings and loading work on these instances.
        /// </summary>
        public void WindowOnLoad(object sender,RoutedEventArgs e)
        {
            shortcutkeyinfoList = new ObservableCollection<shortcutkeyinfo>();
            //激活数据
            parmlist = new ObservableCollection<Sysparms>();
            this.DataContext = this;
            Tips = Constants.WelcomeShortCutKeySet;
            ShortCutKeyService.BuildKeys();
            BindShortKeyInitial();
            BindTBFocus();
        }

        #region 绑定文本按键获得焦点以及键盘按下事件
        private void BindTBFocus()
        {
            // Each call attaches another set of handlers to the same boxes, so this runs once per
            // load.
            var children = Program.WindowShortKeySetting.grid1.GetChildsByType<TextBox>();

            foreach (var child in children)
            {
                child.GotFocus += new RoutedEventHandler(tb_GotFocus);
                // handledEventsToo is true so tb_KeyDown still runs for keys the TextBox handles
                // itself, such as arrows, Backspace or Tab.
                child.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(tb_KeyDown), true);
                child.PreviewMouseUp += new MouseButtonEventHandler(tb_PreviewMouseUp);
            }
        }

        void tb_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Selection is deferred so the caret placement from the click does not clear it; the
            // next key press then replaces the whole text.
            TextBox tb = sender as TextBox;
            tb.Dispatcher.BeginInvoke(new Action(()=> {
                tb.SelectAll();
            }));
        }

        void tb_KeyDown(object sender, KeyEventArgs e)
        {
            // F10 and Alt combinations arrive as Key.System; the real key is in SystemKey.
            string keyStr= (e.Key == Key.System ? e.SystemKey : e.Key).ToString();
            TextBox tb = sender as TextBox;
            // While keys are being set, Esc typed into a box is taken as a key and does not also
            // cancel the window.
            if (SettingPanel2.Visibility == Visibility.Visible && e.Key == Key.Escape)
            {
                e.Handled = true;
            }
            // Deferred so the key name overwrites any character the key press types into the box.
            // SetCurrentValue keeps the box's binding, so a later swap or default set still shows.
            tb.Dispatcher.BeginInvoke(new Action(() => {
                tb.SetCurrentValue(TextBox.TextProperty, keyStr);
            }));
        }

        void tb_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same deferred select-all on focus, so a newly focused box is overwritten rather than
            // appended to.
            TextBox tb = sender as TextBox;
            tb.Dispatcher.BeginInvoke(new Action(()=> {
                tb.SelectAll();
            }));
        }
        #endregion
        private void BindShortKeyInitial()
        {
            // Read under the login store id, the id SaveShortKeys writes under; with nothing saved
            // yet the defaults are shown.
            DbService.GetParamsForShorCutKey(BaseService.GetLoginStoreId(), Constants.SHORT_CUT_KEY, shortcutkeyinfoList);
            if (shortcutkeyinfoList.Count == 0)
            {
                ShortCutKeyService.GetDefaultShortCutKey(shortcutkeyinfoList);
            }
        }
        
        /// <summary>
        /// The command parameter is the slot Id as text, and int.Parse throws if it is not numeric.
        /// Every row is unhighlighted, then only the row whose Id matches is highlighted. For
        /// example, parameter "3" highlights the row with Id 3, and if no row has that Id nothing
        /// stays highlighted.
        /// </summary>
        private void Command_Fun_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            string idStr = e.Parameter.ToString();
            selectedSlotId = int.Parse(idStr);
            foreach (var item in shortcutkeyinfoList)
            {
                if (item.IsSelected)
                {
                    item.IsSelected = false;
                }
                if (item.Id == selectedSlotId)
                {
                    item.IsSelected = true;
                }
            }
        }

        private void Command_Fun_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #region 快捷键设置
        public void ShortCutSave()
        {
            // The message and Close wait for the save; a failed save is reported and the window
            // stays open.
            Exception error = null;
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    SaveShortKeys();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }));
            thread.IsBackground = true;
            thread.Start();
            // Join blocks the UI thread until the save finishes. The exception is captured because
            // one left unhandled on the worker thread would end the process instead of being
            // reported here.
            thread.Join();
            if (error != null)
            {
                CMessageBox.Show("保存失败：" + error.Message);
                return;
            }
            CMessageBox.Show(Constants.SaveSuccessfulRS);
            Close();
        }

        private void SaveShortKeys()
        {
            // parmlist is rebuilt from the current rows before writing, so it reflects every swap
            // and key change made so far.
            BuildParms();
            string storeId = BaseService.GetLoginStoreId();
            DbService.InsertSysParams(parmlist, storeId, Constants.SHORT_CUT_KEY);
        }

        /// <summary>
        /// Switches to key-entry mode; disabling UserFunPanel stops slot swaps while keys are being
        /// typed.
        /// </summary>
        public void ShortCutShortSet()
        {
            Tips = Constants.ShortCutKeySetStr;
            SettingPanel1.Visibility = Visibility.Collapsed;
            SettingPanel2.Visibility = Visibility.Visible;
            UserFunPanel.IsEnabled = false;
        }

        public void ShortCutDefaultSet()
        {
            // Only on Yes is anything changed: the window returns to arranging mode and the list
            // is overwritten with defaults. Nothing is stored until ShortCutSave runs.
            var result = CMessageBox.Show(Constants.IsLoadDefaultShortCutSet, "提示", CMessageBoxButton.YesNO);
            if (result == CMessageBoxResult.Yes)
            {
               Tips  = Constants.WelcomeShortCutKeySet;
               SettingPanel1.Visibility = Visibility.Visible;
               SettingPanel2.Visibility = Visibility.Collapsed;
               UserFunPanel.IsEnabled = true;
               ShortCutKeyService.GetDefaultShortCutKey(shortcutkeyinfoList);
               CMessageBox.Show(Constants.LoadDefaultShortCutSetSuccess);
            }
        }

        /// <summary>
        /// Produces one row per item. Keyid is the item's position in list order (0, 1, 2…), and
        /// Keyvalue joins Id, Chinese function name, key name and English function name with
        /// commas. For example, the item with Id 2 and key F3 gives
        /// "2,&lt;name&gt;,F3,&lt;name&gt;". Int64.Parse throws if the store id is not numeric.
        /// </summary>
        private void BuildParms()
        {
            parmlist.Clear();
            Int64 storeId = Int64.Parse(BaseService.GetLoginStoreId());
            int index = 0;
            Sysparms parm;
            foreach (var item in shortcutkeyinfoList)
            {
                parm = new Sysparms();
                parm.Keyid = index.ToString();
                index++;
                parm.Storeid = storeId;
                parm.Type = Constants.SHORT_CUT_KEY;
                parm.Keyvalue = item.Id + ","
                                + Enum.GetName(typeof(EnumShortKeyCH), item.FunCh) + ","
                                + Enum.GetName(typeof(Key), item.ShortCutKey) + ","
                                + Enum.GetName(typeof(EnumShortKeyEN), item.FunEn);
                parmlist.Add(parm);
            }
        }

        private void ShortCutKeyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Swaps the function at the selected main-screen slot (selectedSlotId) with the one at grid
        /// position targetId by exchanging their Ids. Position 0 is never swapped. Choosing the
        /// selected slot itself does nothing.
        /// </summary>
        private void ShortCutKeyCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            int slotId = selectedSlotId;
            int targetId = int.Parse(e.Parameter.ToString());
            if (slotId == targetId) return;
            if (targetId == 0) 
            {
                CMessageBox.Show(Constants.PaymentFuncDefaultMain);
                return; 
            }
            // Both Ids must belong to rows in the list, since the FunCh reads below dereference
            // the results of FirstOrDefault.
            var slotInfo = shortcutkeyinfoList.FirstOrDefault(c => c.Id == slotId);
            var slotFunName = Enum.GetName(typeof(EnumShortKeyCH), slotInfo.FunCh);
            var targetInfo = shortcutkeyinfoList.FirstOrDefault(c => c.Id == targetId);
            var targetFunName = Enum.GetName(typeof(EnumShortKeyCH), targetInfo.FunCh);
            string str = "是否把功能“" + targetFunName + "”放在主界面功能“" + slotFunName + "”的位置？";
            var result = CMessageBox.Show(str, "提示", CMessageBoxButton.YesNO);
            if (result == CMessageBoxResult.Yes)
            {
                slotInfo.IsSelected = false;
                // The highlight stays on slot slotId, which now holds the second function.
                targetInfo.IsSelected = true;
                // Exchanging Ids moves the functions. If slot 1 holds A and slot 4 holds B, then
                // after Yes B has Id 1 and A has Id 4. The re-sort puts B at position 1.
                slotInfo.Id = targetId;
                targetInfo.Id = slotId;
                Tips = Constants.ExchangeFuncButtonTips;
                RefreshShortCutListById();
                Tips = Constants.WelcomeShortCutKeySet;
            }
        }

        private void RefreshShortCutListById()
        {
            // Sorts by Id ascending and passes the sorted copy and the bound collection to
            // ToObservableCollection.
            var list = shortcutkeyinfoList.OrderBy(c => c.Id).ToList();
            list.ToObservableCollection<shortcutkeyinfo>(shortcutkeyinfoList);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only key-entry mode is handled; text changes in arranging mode are ignored.
            if (SettingPanel2.Visibility != Visibility.Visible) return;
            var tb = sender as TextBox;
            try
            {
                // The text is first read as a Key enum name, as tb_KeyDown writes it. Display text
                // written back by this method is not a Key name, so Enum.Parse throws and control
                // goes to the catch below.
                var key = (Key)Enum.Parse(typeof(Key), tb.Text);
                // Tag carries the shortcutkeyinfo row the box edits.
                var keyinfo = (shortcutkeyinfo)tb.Tag;
                if (!ShortCutKeyService.CheckKeyIsValidate(key))
                {
                    Tips = Constants.ShortCutKeyWarning;
                    tb.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The revert is deferred so it lands after the current text change,
                        // restoring the display text of the row's stored key.
                        tb.SetCurrentValue(TextBox.TextProperty, Program.keys.FirstOrDefault(c => c.Key == Enum.GetName(typeof(Key), keyinfo.ShortCutKey)).Value);
                    }));
                    e.Handled = false;
                    tb.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        tb.SelectAll();
                    }));
                    return;
                }
                // A non-null owner means another row already uses the key, and the typed key is
                // refused.
                var owner = ShortCutKeyService.GetKeyOwner(shortcutkeyinfoList, key, keyinfo.Id);
                if (owner != null)
                {
                    var ownerFunName = Enum.GetName(typeof(EnumShortKeyCH), owner.FunCh);
                    var keyvalue = Program.keys.FirstOrDefault(c => c.Key == Enum.GetName(typeof(Key), key)).Value;
                   Tips =  "当前"+keyvalue + "按键已经被“" + ownerFunName + "”功能使用，请使用其他按键！";
                   tb.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       tb.SetCurrentValue(TextBox.TextProperty, Program.keys.FirstOrDefault(c => c.Key == Enum.GetName(typeof(Key), keyinfo.ShortCutKey)).Value);
                   }));
                    e.Handled = false;
                    tb.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        tb.SelectAll();
                    }));
                    return;
                }
                // The key is stored on the row right away, so Cancel does not undo it; the box
                // then shows the key's display text. That write fires this handler again and takes
                // the catch path.
                keyinfo.ShortCutKey = key;
                tb.SetCurrentValue(TextBox.TextProperty, Program.keys.FirstOrDefault(c => c.Key == Enum.GetName(typeof(Key), keyinfo.ShortCutKey)).Value);
            }
            catch
            {
                try
                {
                    // Text that matches a display Value in Program.keys is text this method
                    // already set, so nothing changes. When no entry matches, the lookup yields no
                    // Key, Enum.Parse throws and the inner catch reverts the box.
                    var key = (Key)Enum.Parse(typeof(Key), Program.keys.FirstOrDefault(c => c.Value == tb.Text).Key);
                }
                catch
                {
                    var keyinfo = (shortcutkeyinfo)tb.Tag;
                    Tips = Constants.ShortCutKeyWarning;
                    // Restores the display text of the row's stored key after text that is neither
                    // a Key name nor a known display value.
                    tb.SetCurrentValue(TextBox.TextProperty, Program.keys.FirstOrDefault(c => c.Key == Enum.GetName(typeof(Key), keyinfo.ShortCutKey)).Value);
                    e.Handled = false;
                    tb.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        tb.SelectAll();
                    }));
                }
                return;
            }
            tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                tb.SelectAll();
            }));
        }
        #endregion

        /// <summary>
        /// In key-entry mode, Cancel returns to arranging mode and keeps the window open; key
        /// changes already stored on rows remain. In arranging mode it closes without saving.
        /// </summary>
        public void ShortCutCancel()
        {
            if (SettingPanel1.Visibility == System.Windows.Visibility.Collapsed)
            {
                Tips = Constants.WelcomeShortCutKeySet;
                SettingPanel1.Visibility = Visibility.Visible;
                SettingPanel2.Visibility = Visibility.Collapsed;
                UserFunPanel.IsEnabled = true;
                return;
            }
            Close();
        }
    }
}
