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

            // Centred on the screen that is not the primary one, which sits to the right of the
            // primary screen; with a single screen the window keeps its place. Top centres the
            // window vertically on that screen, e.g. (1024 - 500) / 2 = 262.
            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
            if (screens.Length > 1)
            {
                System.Windows.Forms.Screen second = screens[0].Primary ? screens[1] : screens[0];
                this.Top = (second.Bounds.Height - this.Height) / 2;
                this.Left = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width) + (second.Bounds.Width - this.Width) / 2; //2560+(1280-500)/2
            }

        }
    }
}
