/*
 * Customer-facing second-screen window for the point of sale. It binds its totals, refund marker
 * and payment texts to the shared sale object Program.main, and shows either a media player or a
 * picture slideshow chosen by Program.SysParainfo. The order list is kept in step from outside:
 * AddBillItems and RemoveBillItems must follow the same order as Program.main.MBillItemsList.
 * setScreenMode switches between a split layout (items beside pictures) and "MAX", where the
 * pictures fill both columns. An optional one-second idle timer and setShowItemPic also switch the
 * layout.
 */
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.IO;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Effects;

namespace NordeRia.Ui.Main
{
    //pos副屏
    public partial class PosSecondMain : NewWindow
    {
        /// <summary>
        /// Full paths of the picture files found by initImageFile, in the order GetFiles returned
        /// them; the slideshow timer cycles through this list.
        /// </summary>
        private List<string> imgFile = new List<string>();
        private string m_MediaPath;

        /// <summary>
        /// The setter raises change notification, so any XAML binding on MediaPath picks up a new
        /// path without further calls.
        /// </summary>
        public virtual string MediaPath
        {
            get { return m_MediaPath; }
            set
            {
                m_MediaPath = value;
                this.NotifyPropertyChanged("MediaPath");
            }
        }

        /// <summary>
        /// Position in imgFile of the picture on screen; each tick advances it before drawing.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Holds "NORMAL" or "MAX"; only setScreenMode writes it, and the idle timer reads it to
        /// avoid switching twice.
        /// </summary>
        public string screenMode = "NORMAL";
        /// <summary>
        /// Seconds counted by the idle timer; reaching exactly 20 triggers the switch to "MAX".
        /// </summary>
        public int idleCount = 0;

        public PosSecondMain()
        {
            InitializeComponent();

            //绑定
            //左侧结算
            Binding totalBinding = new Binding("totalprice");
            // Every binding here uses Program.main as its source, so that object must exist before
            // this window is built; its change notifications keep these texts current.
            totalBinding.Source = Program.main;
            totalBinding.Mode = BindingMode.TwoWay;
            totalBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            this.TxtTotal.SetBinding(TextBlock.TextProperty, totalBinding);

            Binding returnBinding = new Binding("type");
            returnBinding.Source = Program.main;
            returnBinding.Mode = BindingMode.TwoWay;
            returnBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // The refund text does not show the value of "type"; the converter turns it into a
            // visibility for TxtReturn.
            returnBinding.Converter = new TextBlockMainToVisibilityConverter();
            this.TxtReturn.SetBinding(UIElement.VisibilityProperty, returnBinding);//退款显示转换TextBlockMainToVisibilityConverter
            
            Binding panelBinding = new Binding("isshowchange");
            panelBinding.Source = Program.main;
            panelBinding.Mode = BindingMode.TwoWay;
            panelBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // No converter is set, so the bound value of "isshowchange" is applied directly as the
            // panel's visibility.
            this.PaymentPanel.SetBinding(UIElement.VisibilityProperty, panelBinding);

            Binding colorBinding = new Binding("type1");
            colorBinding.Source = Program.main;
            colorBinding.Mode = BindingMode.TwoWay;
            colorBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // txtPayment takes both its colour and, below, its text from the same "type1" value
            // through two different converters.
            colorBinding.Converter = new TextBlockPaymentToForegroundConverter();//字体设置颜色
            this.txtPayment.SetBinding(TextBlock.ForegroundProperty, colorBinding);

            Binding textBinding = new Binding("type1");
            textBinding.Source = Program.main;
            textBinding.Mode = BindingMode.TwoWay;
            textBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            textBinding.Converter = new TextBlockPaymentInfoConverter();//显示支付信息
            this.txtPayment.SetBinding(TextBlock.TextProperty, textBinding);
            // Starts empty, so media mode without a configured path leaves MediaPath as "".
            MediaPath = "";
            //初始化
            if (Program.SysParainfo.OtherScreenMode == "1")
            {
                // Mode "1" selects the media player; any other value, including an empty one,
                // falls to the picture slideshow.
                myMediaElement.Visibility = Visibility.Visible;
                myMediaElement.IsEnabled = true;
                if (!string.IsNullOrEmpty(Program.SysParainfo.OtherScreenMediaPath))
                {
                    MediaPath = Program.SysParainfo.OtherScreenMediaPath;
                }
            }
            else
            {
                myImage.Visibility = Visibility.Visible;
                this.initImageFile();
            }
            if (string.IsNullOrEmpty(Program.SysParainfo.OtherScreenMsg))
            {
                // The default message is written back into the shared configuration object, so
                // other readers of OtherScreenMsg see it too.
                Program.SysParainfo.OtherScreenMsg = "欢迎光临! 谢谢惠顾!";
            }
            this.txtButtom.Text = Program.SysParainfo.OtherScreenMsg;
            // When the item list is not enabled, the window starts in full-picture mode.
            if (Program.SysParainfo.OtherScreenShowItem != "1")
            {
                setScreenMode("MAX");
            }
            if (!String.IsNullOrWhiteSpace(OEMService.LogoImage))
            {
                this.logImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(OEMService.LogoImage, UriKind.RelativeOrAbsolute));
            }
            if (!String.IsNullOrWhiteSpace(OEMService.SystemName))
            {
                this.logText.Text = OEMService.SystemName;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Top 0 with Left equal to the primary screen width puts the window on the screen to
            // the right of the primary, e.g. a 1920-wide primary gives Left = 1920.
            this.Top = 0;
            this.Left = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;//副屏必须在主屏的后面，如果在左边则为负值数
            // Received and change amounts bind to the payment window object present at load time.
            this.txtreceived.DataContext = Program.WindowPayment;
            this.txtchange.DataContext = Program.WindowPayment;
            WindowUtils.GoFullscreen(this);
            if (Program.SysParainfo.OtherScreenMaxScreen == "1")
            {
                // The idle timer runs only when OtherScreenMaxScreen is "1"; it ticks once a
                // second and is not kept in a field.
                var dispatcherTimerIdle = new System.Windows.Threading.DispatcherTimer();
                dispatcherTimerIdle.Tick += new EventHandler(dispatcherTimerIdle_Tick);
                dispatcherTimerIdle.Interval = new TimeSpan(0, 0, 1);//间隔
                dispatcherTimerIdle.Start();
            }            
        }

        //添加新菜
        public void AddBillItems(BillItems item)
        {
            // Each order line is wrapped in a UserControl so the OtherScreenOrderTemplate resource
            // can render the BillItems object.
            UserControl row = new UserControl();
            row.Content = item;
            row.ContentTemplate = (DataTemplate)this.FindResource("OtherScreenOrderTemplate");
            this.OrderPanel.Children.Add(row);
            // Scrolling to the full extent height moves the view to the bottom so the newest line
            // is visible.
            double verticalOffset = OrderScroller.ExtentHeight;
            OrderScroller.ScrollToVerticalOffset(verticalOffset);
        }

        //删除商品
        public void RemoveBillItems(int i)
        {
            // i is a position in OrderPanel and must match the item's index in MBillItemsList; an
            // index outside the children throws ArgumentOutOfRangeException.
            this.OrderPanel.Children.RemoveAt(i);
            // Once the shared list is empty, any rows still left in the panel are cleared as well.
            if (Program.main.MBillItemsList.Count <= 0)
            {
                this.OrderPanel.Children.Clear();
            }
        }

        //重置面板
        public void InitialPanel()
        {
            this.OrderPanel.Children.Clear();
            // The empty item is never read when show is false; the call only restores the picture
            // panel.
            setShowItemPic(new BillItems(), false);
        }

        /// <summary>
        /// 图片
        /// </summary>
        private void initImageFile()
        {
            string path = Program.SysParainfo.OtherScreenPicPath;
            // A missing folder leaves imgFile empty and returns before the slideshow timer is
            // created.
            if (!Directory.Exists(path))
            {
                return;
            }
            DirectoryInfo theFolder = new DirectoryInfo(path);
            FileInfo[] fileInfo = theFolder.GetFiles();
            if (fileInfo != null)
            {
                foreach (FileInfo fileInfoItem in fileInfo)
                {
                    // Extensions are compared in lower case, so ".JPG" and ".jpg" both count;
                    // other files are ignored.
                    if (fileInfoItem.Name.ToLower().EndsWith(".jpg") || fileInfoItem.Name.ToLower().EndsWith(".jpeg") || fileInfoItem.Name.ToLower().EndsWith(".gif")
                        || fileInfoItem.Name.ToLower().EndsWith(".png") || fileInfoItem.Name.ToLower().EndsWith(".bmp"))
                    {
                        this.imgFile.Add(fileInfoItem.FullName);
                    }
                }
            }

            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            int sec = 0;
            // A value such as "5" gives 5-second slides; text that does not parse leaves sec at 0,
            // and any value of 0 or less falls back to 2 seconds.
            int.TryParse(Program.SysParainfo.OtherScreenPicTimer, out sec);
            if (sec > 0)
            {
                dispatcherTimer.Interval = new TimeSpan(0, 0, sec);//间隔
            }
            else
            {
                dispatcherTimer.Interval = new TimeSpan(0, 0, 2);//间隔
            }
            dispatcherTimer.Start();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (this.imgFile.Count > 0)
            {
                // With 3 files, successive ticks show index 1, 2, 0, 1…; the first tick therefore
                // shows the second file, and with one file index stays 0.
                if (index < this.imgFile.Count - 1)
                {
                    index++;
                }
                else
                {
                    index = 0;
                }
                this.myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(this.imgFile[index], UriKind.RelativeOrAbsolute));
            }
        }

        //设置显示模式
        public void setScreenMode(string mode)
        {
            // Either a "MAX" request or the item list being disabled forces full-picture mode, so
            // "NORMAL" only takes effect when OtherScreenShowItem is "1".
            if (mode == "MAX" || Program.SysParainfo.OtherScreenShowItem != "1") //满屏
            {
                this.screenMode = "MAX";
                itemPanel.Visibility = Visibility.Hidden;
                picPanel.SetValue(Grid.ColumnProperty, 0);
                picPanel.SetValue(Grid.ColumnSpanProperty, 2);
                picPanel.Visibility = Visibility.Visible;
                picPanel2.Visibility = Visibility.Hidden;
            }
            else
            {
                this.screenMode = "NORMAL";
                itemPanel.Visibility = Visibility.Visible;
                picPanel.SetValue(Grid.ColumnProperty, 1);
                picPanel.SetValue(Grid.ColumnSpanProperty, 1);
                // The single-item picture replaces the slideshow only when item pictures are
                // enabled and the sale already holds items.
                if (Program.SysParainfo.OtherScreenShowItemPic == "1" && Program.main.MBillItemsList.Count > 0)
                {
                    picPanel.Visibility = Visibility.Hidden;
                    picPanel2.Visibility = Visibility.Visible;
                }
                else
                {
                    picPanel.Visibility = Visibility.Visible;
                    picPanel2.Visibility = Visibility.Hidden;
                }
            }
        }

        private void dispatcherTimerIdle_Tick(object sender, EventArgs e)
        {
            this.idleCount++;
            // Testing for exactly 20 makes the switch fire only once as the count passes that
            // value.
            if (this.idleCount == 20 && this.screenMode != "MAX")
            {
                this.setScreenMode("MAX");
            }
        }

        public void setShowItemPic(BillItems item, bool show)
        {
            // Nothing changes unless item pictures are enabled.
            if (Program.SysParainfo.OtherScreenShowItemPic == "1")
            {
                if (show)
                {
                    picPanel.Visibility = Visibility.Hidden;
                    picPanel2.Visibility = Visibility.Visible;
                    // A null image name shows the bundled placeholder; otherwise the remote image
                    // address is built around GoodsImage.
                    if (item.GoodsImage == null)
                    {
                        goodsImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/resource/product-not-pic.jpg", UriKind.Relative));
                    }
                    else
                    {
                        goodsImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("http://goodspic.example/" + item.GoodsImage + "@!icon", UriKind.RelativeOrAbsolute));
                    }
                }
                else
                {
                    picPanel.Visibility = Visibility.Visible;
                    picPanel2.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
