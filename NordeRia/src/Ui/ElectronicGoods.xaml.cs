/*
 * Lets the user pick weighed or counted goods from one category at a time and adds the chosen ones
 * to the device setting window's scale goods list. Selecting a category loads its goods into
 * m_categoryGoods. ShortCutSearch filters that cached list into the bound goodsList, so searching
 * does not query the database again. ShortCutOK hands the selection to
 * ElectronicService.BuildEList with Program.WindowDeviceSetting.goodsbranchInfoList and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;

namespace NordeRia.Ui
{
    /// <summary>
    /// 选择电子秤商品：按分类列出称重、计件商品，选中的加入设备设置的电子秤商品列表
    /// </summary>
    public partial class ElectronicGoods : NewWindow
    {
        private ObservableCollection<Categories> m_CategoriesList;
        private ObservableCollection<Goods> m_goodsList;
        /// <summary>
        /// Holds all qualifying goods of the current category, while goodsList shows only the part
        /// that matches the search text.
        /// </summary>
        private List<Goods> m_categoryGoods = new List<Goods>();
        private string m_SearchText = string.Empty;
        private string m_Tips = string.Empty;

        public ObservableCollection<Categories> CategoriesList
        {
            get { return m_CategoriesList; }
            set { m_CategoriesList = value; NotifyPropertyChanged("CategoriesList"); }
        }
        public ObservableCollection<Goods> goodsList
        {
            get { return m_goodsList; }
            set { m_goodsList = value; NotifyPropertyChanged("goodsList"); }
        }
        public string SearchText
        {
            get { return m_SearchText; }
            set { m_SearchText = value; NotifyPropertyChanged("SearchText"); }
        }
        public string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; NotifyPropertyChanged("Tips"); }
        }

        public ElectronicGoods()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CategoriesList = new ObservableCollection<Categories>();
            goodsList = new ObservableCollection<Goods>();
            Tips = "选择分类后选中商品，按确定加入电子秤商品列表";
            DbService.QueryCategories(int.Parse(BaseService.GetLoginStoreId()), CategoriesList);
            if (CategoriesList.Count > 0)
            {
                // Setting the index raises SelectionChanged, which loads the first category's
                // goods. With no categories, both lists stay empty.
                ListCategories.SelectedIndex = 0;
            }
            TxtSearch.Focus();
        }

        /// <summary>
        /// 取所选分类的称重（1）与计件（2）商品
        /// </summary>
        private void ListCategories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Categories cate = ListCategories.SelectedItem as Categories;
            if (cate == null)
            {
                return;
            }
            // Valuationtype is held as text, so each enum value is turned into its number string
            // before comparing.
            m_categoryGoods = DbService.QueryGoods(cate.Storeid, cate.Id, cate.Pid, false)
                .Where(c => c.Valuationtype == ((int)EnumValuationType.Weigh).ToString() || c.Valuationtype == ((int)EnumValuationType.Count).ToString()).ToList();
            // Reapplies the current search, so the new category is filtered the same way.
            ShortCutSearch();
        }

        /// <summary>
        /// 按商品码、名称或助记码筛选当前分类的商品
        /// </summary>
        public void ShortCutSearch()
        {
            string key = (SearchText ?? string.Empty).Trim();
            goodsList.Clear();
            foreach (Goods goods in m_categoryGoods)
            {
                // Code and name match case-sensitively, while the help code is compared in upper
                // case, so "pg" matches a help code of "PGZ". An empty or blank search shows every
                // cached item.
                if (key == string.Empty
                    || (goods.Code != null && goods.Code.Contains(key))
                    || (goods.Name != null && goods.Name.Contains(key))
                    || (goods.Helpcode != null && goods.Helpcode.ToUpper().Contains(key.ToUpper())))
                {
                    goodsList.Add(goods);
                }
            }
        }

        public void ShortCutSelA()
        {
            // Toggles the selection: anything short of all rows selected becomes select all, and a
            // full selection is cleared. An empty grid counts as full and is just unselected.
            if (DataGridGoods.SelectedItems.Count != DataGridGoods.Items.Count)
            {
                DataGridGoods.SelectAll();
            }
            else
            {
                DataGridGoods.UnselectAll();
            }
        }

        public void ShortCutOK()
        {
            List<Goods> selected = DataGridGoods.SelectedItems.Cast<Goods>().ToList();
            if (selected.Count == 0)
            {
                CMessageBox.Show("请选择商品！");
                return;
            }
            ElectronicService.BuildEList(selected, Program.WindowDeviceSetting.goodsbranchInfoList);
            Close();
        }

        public void ShortCutCancel()
        {
            Close();
        }
    }
}
