/*
 * Lets the cashier choose the salesclerk for the main window. On load it fills employeeInfoList
 * for the login store, falls back to the list for the login user id when the store has none, and
 * preselects the first entry. OK copies the selection to Program.main.employeeinfo and closes the
 * window.
 */
using System.Windows;
using NordeRia.Service;
using System.Collections.ObjectModel;
using NordeRia.Entity;
using NordeRia.Controls;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// 选择营业员
    /// </summary>
    public partial class Salesclerk : NewWindow
    {
        #region 属性--------------------------
        public virtual string employee
        {
            get { return m_employee; }
            set { m_employee = value; NotifyPropertyChanged("employee"); }
        }

        private ObservableCollection<employeeInfo> m_employeeInfoList;
        public ObservableCollection<employeeInfo> employeeInfoList
        {
            get { return m_employeeInfoList; }
            set { m_employeeInfoList = value; NotifyPropertyChanged("employeeInfoList"); }
        }

        private string m_employee = string.Empty;
        private employeeInfo m_employeeinfo;
        public employeeInfo employeeinfo
        {
            get { return m_employeeinfo; }
            set { m_employeeinfo = value; NotifyPropertyChanged("employeeinfo"); }
        }

        private string m_name;
        public string name
        {
            get { return m_name; }
            set { m_name = value; NotifyPropertyChanged("name"); }
        }
        #endregion
        public Salesclerk()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With an empty list, OK does nothing and the window stays open.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (employeeInfoList.Count > 0)
            {
                // A null selection shows a warning and keeps the window open.
                if (employeeinfo == null)
                {
                    CMessageBox.Show(Constants.EmployeeSelWarning);
                    return;
                }
                Program.main.employeeinfo = employeeinfo;
                Close();
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            employeeInfoList = new ObservableCollection<employeeInfo>();
            // A blank entry so the bindings have a value before the list loads; it is replaced by
            // the first entry when one exists.
            employeeinfo = new employeeInfo();
            DataContext = this;
            BindComboBox();
        }

        private void BindComboBox()
        {
            DbService.GetemployeeInfoList(int.Parse(BaseService.GetLoginStoreId()), employeeInfoList);
            if (employeeInfoList.Count > 0)
            {
                employeeinfo = employeeInfoList[0];
            }
                else
            {
                    // Fallback: the same query is run with the login user id instead of the store
                    // id.
                    DbService.GetemployeeInfoList(int.Parse(BaseService.GetLoginUserId()), employeeInfoList);
                    if (employeeInfoList.Count > 0)
                    {
                        employeeinfo = employeeInfoList[0];
                    }
                
                }
            ComboEmployee.Focus();

        }
        
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
