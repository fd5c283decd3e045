/*
 * Downloads an update package on a background thread and shows progress through bindable
 * properties. It then unpacks the package into a Zip folder under the application directory and
 * launches exe.bat from that directory. Window_Loaded starts the thread. DownloadAndInstall builds
 * the file name, DownloadFile streams the package into the Download folder while updating
 * MaxValue, NowValue and Tips, and InstallUpdater runs only after DownloadFile reports success.
 * The volatile canceled flag, set by ShortCutCancel on the UI thread, stops the read loop between
 * chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using NordeRia.Service;
using NordeRia.Controls;
using System.Diagnostics;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// 下载窗口
    /// </summary>
    public partial class UpdateLoading : NewWindow
    {
        public UpdateLoading()
        {
            InitializeComponent();
        }

        #region 快捷键定义
        /// <summary>
        /// 关闭
        /// </summary>
        public void ShortCutCancel()
        {
            // The flag is set only once the thread exists. Closing the window does not by itself
            // stop that thread.
            if (t != null)
            {
                canceled = true;
            }
            this.Close();
            
        }
        #endregion

        #region 下载基础文件
        /// <summary>
        /// 下载基础文件  
        /// </summary>
        void DownloadAndInstall()
        {
            // The local name is the version code, an underscore and the last six characters of the
            // download address. For example, code 12 and an address ending in "v1.zip" give
            // "12_v1.zip".
            string FileName = Program.WindowLogin.version.versioncode + "_" + Program.WindowLogin.version.downloadaddress.Substring(Program.WindowLogin.version.downloadaddress.Length - 6);
            if (DownloadFile(Program.WindowLogin.version.versioncode + "", Program.WindowLogin.version.downloadaddress, FileName))
            {
                try
                {
                    // Unpacking errors are caught here and shown in Tips instead of going
                    // unhandled on the background thread.
                    InstallUpdater(FileName);
                }
                catch (Exception ex)
                {
                    this.Tips = "安装失败:" + ex.Message;
                }
            }
        }

        private static readonly string DownloadPath = AppDomain.CurrentDomain.BaseDirectory + "Download\\";
        private static readonly string ZipPath = AppDomain.CurrentDomain.BaseDirectory + "Zip";

        /// <summary>
        /// 下载基础文件
        /// </summary>
        private bool DownloadFile(string Version, string FullFilePath, string FileName)
        {
            string TempStoreFolder = DownloadPath.Remove(DownloadPath.Length - 1);
            bool IsSuccess = false;
            try
            {
                if (!Directory.Exists(TempStoreFolder))
                    Directory.CreateDirectory(TempStoreFolder);
                // FileMode.Create overwrites any earlier file of the same name.
                using (FileStream fileStream = new FileStream(DownloadPath + FileName, FileMode.Create, FileAccess.Write))
                {
                    HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(FullFilePath);
                    using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    // ContentLength is -1 when the server sends no length. In that case the
                    // success check below passes for any file size.
                    long totalBytes = response.ContentLength;  //文件总大小
                    this.MaxValue = totalBytes;
                    long currentBytes = 0;//当前读取字节数
                    using Stream s = response.GetResponseStream();
                    Byte[] by = new byte[10000];
                    int readSize = -1;

                    // The cancel flag is checked before each 10,000-byte read, so a cancelled
                    // download stops after the current chunk and leaves a partial file on disk.
                    while (!canceled && (readSize = s.Read(by, 0, by.Length)) > 0)
                    {
                        fileStream.Write(by, 0, readSize);

                        currentBytes += readSize;
                        this.NowValue = currentBytes;
                        // For example, 51,200 of 102,400 bytes shows 50KB, and 0.5 rounded to
                        // three places times 100, which is 50%.
                        this.Tips = "已下载:" + (currentBytes / 1024).ToString() + "KB,进度:" + Math.Round((float)currentBytes / (float)totalBytes, 3) * 100 + "%";
                    }
                    // A cancelled or short download leaves the file smaller than ContentLength, so
                    // the method returns false and nothing is installed.
                    if (fileStream.Length >= totalBytes)
                    {
                        IsSuccess = true;
                        this.Tips = Constants.InstallingTips;
                    }
                    fileStream.Flush();
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                // Any network or file error is reported in Tips and makes the method return false.
                this.Tips = "下载失败:" + ex.Message;
            }
            return IsSuccess;
        }

        /// <summary>
        /// 安装更新程序
        /// </summary>
        /// <param name="FileName"></param>
        public void InstallUpdater(string FileName)
        {
            //下载完成,将压缩包解压至Zip文件夹中
            //1.解压压缩包
                     
                    string filepath =DownloadPath+ FileName;
                    this.Tips = "正在解压中......";

                    if (File.Exists(filepath))
                    {          
                     // The Zip folder is removed with its contents and then recreated, so the
                     // package is unpacked into an empty folder.
                     if (Directory.Exists(ZipPath))
                        {
                            Directory.Delete(ZipPath, true);                                             
                        }
                            Directory.CreateDirectory(ZipPath);
                            ZipHelper.UnZip(filepath, ZipPath, string.Empty, true);
                            this.Tips = "解压完成!";  
                            string path = AppDomain.CurrentDomain.BaseDirectory + "exe.bat";                           
                            // Process.Start launches the batch file and returns without waiting
                            // for it to finish.
                            Process.Start(path);                                                                       
                    }                                
        }

        #endregion

        #region 绑定变量
        public virtual double MaxValue
        {
            set
            {
                m_MaxValue = value;
                NotifyPropertyChanged("MaxValue");
            }
            get { return m_MaxValue; }
        }
        private double m_MaxValue = 0;

        public virtual double NowValue
        {
            set
            {
                m_NowValue = value;
                NotifyPropertyChanged("NowValue");
            }
            get { return m_NowValue; }
        }
        private double m_NowValue = 0;

        public virtual string Tips
        {
            set
            {
                m_Tips = value;
                NotifyPropertyChanged("Tips");
            }
            get { return m_Tips; }
        }
        private string m_Tips = string.Empty;
        #endregion

        private Thread t;
        private volatile bool canceled;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Tips = Constants.PleaseHoldingTips; //将文本赋值为 “请稍后...”
            // IsBackground lets the process exit without waiting for an unfinished download.
            t = new Thread(new ThreadStart(DownloadAndInstall));  //异步下载基础业务文件
            t.IsBackground = true;
            t.Start();                
        }
    }
}
