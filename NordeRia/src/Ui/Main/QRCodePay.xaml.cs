/*
 * Shows a payment QR code and waits for the payment to finish. The caller must set QueryResult
 * before the window loads. On load it chooses the amount from the member top-up window or the
 * current sale, then writes the QR image to QRCode.png in the working directory and reads it back.
 * When a second screen is active it opens QRCodeShow, which reads the same file, so the file is
 * written first. A 6-second timer polls PaymentService until the order leaves "CREATED";
 * ShortCutClose instead marks the result as unpaid.
 */
using NordeRia.Service;
using System.Windows;
using System.Windows.Controls;
using System;
using System.IO;
using System.Windows.Threading;
using NordeRia.Controls;
using NordeRia.Entity;

namespace NordeRia.Ui.Main
{
    public partial class QRCodePay : NewWindow
    {
        private string m_qrcode;
        /// <summary>
        /// The caller reads this after the window closes; each successful poll replaces it with the
        /// newest server result.
        /// </summary>
        public PaymentService.PaymentResult QueryResult;
        private decimal m_total;

        public string qrcode
        {
            get { return m_qrcode; }
            set
            {
                m_qrcode = value;
                this.NotifyPropertyChanged("qrcode");
            }
        }

        public virtual decimal total
        {
            get { return m_total; }
            set
            {
                m_total = value;
                this.NotifyPropertyChanged("total");
            }
        }


        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        private readonly string currentPath = System.IO.Directory.GetCurrentDirectory();
        /// <summary>
        /// "ADDMONEY" takes the amount from the top-up window; any other value uses the sale in
        /// Program.WindowPayment.
        /// </summary>
        public string payFrom = "";

        public QRCodePay()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Top-up mode is also inferred when no payment window exists but a top-up window does,
            // even if the caller left payFrom empty.
            if(Program.WindowPayment == null && Program.WindowMemberAddMoney!=null)
            {
                payFrom = "ADDMONEY";
            }
            if (payFrom == "ADDMONEY")
            {
                total = Program.WindowMemberAddMoney.payTotal;
            }
            else
            {
                // In this branch Program.WindowPayment must be set; its duein is converted to
                // decimal for display.
                total = (decimal)Program.WindowPayment.sell.duein;
            }
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // The first poll happens 6 seconds after load, then every 6 seconds until stopped.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 6);//间隔6秒
            dispatcherTimer.Start();

            // Two payment-way codes choose the title text; any other code keeps the title from the
            // XAML.
            if (QueryResult.PayWay == "1") txtTitle.Text = "支付宝支付二维码";
            else if (QueryResult.PayWay == "3") txtTitle.Text = "微信支付二维码";
            qrcode = this.QueryResult.QrCode;
            if (!string.IsNullOrEmpty(qrcode))
            {
                CreateQRCode(this.qrcode);
                //生成二维码（地址：项目 bin -> Debug -> QRCode.png）
                var image = new System.Windows.Media.Imaging.BitmapImage();
                image.BeginInit();
                // Loading from an in-memory copy with OnLoad keeps QRCode.png from staying open,
                // so the next payment can delete and rewrite it.
                image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(File.ReadAllBytes(currentPath + "/QRCode.png"));
                image.EndInit();
                image.Freeze();
                this.imgQrCode.Source = image;
                // The second-screen window reads the same QRCode.png, which is why it is opened
                // only after the file has been written.
                if (Program.SysParainfo.OtherScreen == "1" && Program.WindowPosSecondMain != null)
                {
                    //新开副屏窗口显示。
                    Program.WindowQRCodeShow = new QRCodeShow();
                    Program.WindowQRCodeShow.Show();
                }
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            //轮询服务器看是否已经支付
            PaymentService.PaymentResult result = PaymentService.ShowQianBav2_query(QueryResult.OrderNo, "");
            // A failed query changes nothing and polling continues; only a successful one replaces
            // QueryResult.
            if (result.Success)
            {
                this.QueryResult = result;
                // Any status other than "CREATED" ends the wait, so the caller must inspect
                // QueryResult.OrderStatus to tell the outcomes apart.
                if (!result.OrderStatus.Equals("CREATED"))
                {
                    dispatcherTimer.Stop();
                    this.Close();
                    if (Program.WindowQRCodeShow != null)
                    {
                        Program.WindowQRCodeShow.Close();
                    }
                }
            }


        }
        public void ShortCutClose()
        {
            // Marks the result as failed with a customer-has-not-paid message and stops polling,
            // so a late tick cannot overwrite it.
            QueryResult.Success = false;
            QueryResult.Message = "客户未支付";
            dispatcherTimer.Stop();
            this.Close();
            if (Program.WindowQRCodeShow != null)
            {
                Program.WindowQRCodeShow.Close();
            }
        }

        /// <summary>
        /// 输出二维码图片（如果文件夹不存在则新建
        /// </summary>
        private void CreateQRCode(string enCodeString)
        {
            //二维码实例
            ThoughtWorks.QRCode.Codec.QRCodeEncoder qrCodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
            //编码
            qrCodeEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
            //版本
            qrCodeEncoder.QRCodeVersion = 0;
            //错误改正
            qrCodeEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;
            //编码
            using System.Drawing.Bitmap image = qrCodeEncoder.Encode(enCodeString, System.Text.Encoding.UTF8);

            //保存路径
            SaveImg(currentPath, image);

        }

        //生成二维码
        public void SaveImg(string strPath, System.Drawing.Bitmap img)
        {
            //保存路径
            if (!System.IO.Directory.Exists(strPath))
            {
                System.IO.Directory.CreateDirectory(strPath);
            }
            if (System.IO.Directory.Exists(strPath))
            {
                // Every code uses the same file name, so each call replaces the previous image
                // that both QR windows read.
                string strFullPath = strPath + "/QRCode.png";
                if (System.IO.File.Exists(strFullPath))
                {
                    // The old image is removed before saving.
                    System.IO.File.Delete(strFullPath);
                }
                img.Save(strFullPath, System.Drawing.Imaging.ImageFormat.Png);
            }

        }
    }
}
