/*
 * Edits the list of barcode scales in a grid and sends one block of bytes to the chosen scales
 * over the network. The list is loaded in Window_Loaded and written back only by ShortCutSave or
 * at the start of ShortCutDownLoad. Row numbers are recomputed after each add or delete. BuildData
 * decides what is sent: for the YouSheng vendor it generates the data from the device setting
 * window's goods list, and for other vendors it reads the exported file. Sending goes to one scale
 * at a time off the UI thread, and each row shows its status in transremark.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;

namespace NordeRia.Ui
{
    /// <summary>
    /// 条码秤下传：维护条码秤（IP、端口），把导出的PLU内容经网络发送到选中的秤
    /// </summary>
    public partial class ElectronicDownload : NewWindow
    {
        private ObservableCollection<electronicweigher> m_weigherList;
        private string m_Tips = string.Empty;

        public ObservableCollection<electronicweigher> weigherList
        {
            get { return m_weigherList; }
            set { m_weigherList = value; NotifyPropertyChanged("weigherList"); }
        }
        public string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; NotifyPropertyChanged("Tips"); }
        }

        public ElectronicDownload()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            weigherList = new ObservableCollection<electronicweigher>(ElectronicService.GetWeighers());
            RefreshRowNo();
            string exportname = Program.SysParainfo.DigitalScaleBarCodeExportName;
            string tips = "条码秤：" + exportname + "  格式：" + Program.SysParainfo.DigitalScaleBarCodeExportFormat;
            // The file name is left out for YouSheng because its data is generated at send time
            // rather than read from that file.
            if (exportname != Constants.DigitalScaleBarCodeExportName_YouSheng)
            {
                tips += "  文件：" + Program.SysParainfo.DigitalScaleDefaultExport;
            }
            Tips = tips + "。选中要下传的秤（不选则全部），按下传。";
        }

        private void RefreshRowNo()
        {
            // rowno is the 1-based grid position, so it is reset after every add or delete.
            for (int i = 0; i < weigherList.Count; i++)
            {
                weigherList[i].rowno = i + 1;
            }
        }

        public void ShortCutAdd()
        {
            electronicweigher weigher = new electronicweigher();
            // The new scale number is the count plus one, so with three scales the new one gets
            // "4". It is not saved until ShortCutSave or a download.
            weigher.weigher_no = (weigherList.Count + 1).ToString();
            weigherList.Add(weigher);
            RefreshRowNo();
            DataGridWeigher.SelectedItem = weigher;
            DataGridWeigher.ScrollIntoView(weigher);
        }

        public void ShortCutDel()
        {
            // The selection is copied to a list first, because removing items from the bound
            // collection changes SelectedItems while it is being iterated.
            List<electronicweigher> selected = DataGridWeigher.SelectedItems.Cast<electronicweigher>().ToList();
            foreach (electronicweigher weigher in selected)
            {
                weigherList.Remove(weigher);
            }
            RefreshRowNo();
        }

        public void ShortCutSave()
        {
            // Commits a cell that is still being edited, so its value reaches the item before it
            // is saved.
            DataGridWeigher.CommitEdit(DataGridEditingUnit.Row, true);
            ElectronicService.SaveWeighers(weigherList);
            CMessageBox.Show(Constants.SaveSuccessful);
        }

        /// <summary>
        /// 发送到选中的秤（不选则全部），逐台显示结果，有失败时提示
        /// </summary>
        public async void ShortCutDownLoad()
        {
            DataGridWeigher.CommitEdit(DataGridEditingUnit.Row, true);
            List<electronicweigher> targets = DataGridWeigher.SelectedItems.Cast<electronicweigher>().ToList();
            if (targets.Count == 0)
            {
                targets = weigherList.ToList();
            }
            if (targets.Count == 0)
            {
                CMessageBox.Show("请先新增条码秤！");
                return;
            }

            byte[] data = BuildData();
            if (data == null)
            {
                return;
            }
            // The list is saved before sending, so edits made in the grid are kept even if a send
            // fails.
            ElectronicService.SaveWeighers(weigherList);

            List<string> failed = new List<string>();
            this.IsEnabled = false;
            this.Cursor = Cursors.Wait;
            try
            {
                foreach (electronicweigher weigher in targets)
                {
                    weigher.transremark = "下传中...";
                    // Each send runs on a worker thread and is awaited before the next one, so
                    // scales are contacted one after another while the UI thread stays free to
                    // show each status. A null return counts as success, and any other string is
                    // shown as the error.
                    string error = await Task.Run(() => ElectronicService.SendToWeigher(weigher, data));
                    if (error == null)
                    {
                        weigher.transremark = "下传成功 " + DateTime.Now.ToString("HH:mm:ss");
                    }
                    else
                    {
                        weigher.transremark = "下传失败：" + error;
                        failed.Add(weigher.weigher_no + " " + weigher.ipaddress + ":" + weigher.port + " " + error);
                    }
                }
            }
            finally
            {
                // The finally block restores the cursor and re-enables the window even if a send
                // throws.
                this.Cursor = Cursors.Arrow;
                this.IsEnabled = true;
            }

            if (failed.Count == 0)
            {
                CMessageBox.Show("下传成功！");
            }
            else
            {
                CMessageBox.Show("以下条码秤下传失败：\n" + string.Join("\n", failed));
            }
        }

        /// <summary>
        /// 下传内容：友声按所选分类现生成（GB2312），其余厂家取导出的文件
        /// </summary>
        private byte[] BuildData()
        {
            // A null return means a message was already shown, and the caller stops without
            // sending.
            string exportname = Program.SysParainfo.DigitalScaleBarCodeExportName;
            if (exportname == Constants.DigitalScaleBarCodeExportName_YouSheng)
            {
                DeviceSetting setting = Program.WindowDeviceSetting;
                setting.GetMasterGoodsList();
                if (setting.masterGoodsList.Count == 0)
                {
                    CMessageBox.Show(Constants.ExportNoDetail);
                    return null;
                }
                string exportstring = ElectronicService.BuildExportString(setting.masterGoodsList, exportname, Program.SysParainfo.DigitalScaleBarCodeExportFormat);
                return Encoding.GetEncoding("gb2312").GetBytes(exportstring);
            }

            string path = Program.SysParainfo.DigitalScaleDefaultExport;
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                CMessageBox.Show("导出文件不存在：" + path);
                return null;
            }
            try
            {
                return File.ReadAllBytes(path);
            }
            catch (Exception ex)
            {
                CMessageBox.Show("读取导出文件失败：" + ex.Message);
                return null;
            }
        }

        public void ShortCutCancel()
        {
            Close();
        }
    }
}
