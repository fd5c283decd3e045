using NordeRia.Controls;
using System.IO;
using System.Windows;

namespace NordeRia.Ui.Main
{
    public partial class QRCodeShow : NewWindow
    {
        private readonly string currentPath = System.IO.Directory.GetCurrentDirectory();

        public QRCodeShow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //生成二维码（地址：项目 bin -> Debug -> QRCode.png）
            var image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(File.ReadAllBytes(currentPath + "/QRCode.png"));
            image.EndInit();
            image.Freeze();
            this.imgQrCode.Source = image;

            // Needs at least two screens, since AllScreens[1] is read. Top centres the window
            // vertically on that screen, e.g. (1024 - 500) / 2 = 262.
            this.Top = (System.Windows.Forms.Screen.AllScreens[1].Bounds.Height - this.Height) / 2;
            this.Left = (System.Windows.Forms.Screen.AllScreens[0].Bounds.Width) + (System.Windows.Forms.Screen.AllScreens[1].Bounds.Width - this.Width) / 2; //2560+(1280-500)/2

        }
    }
}
