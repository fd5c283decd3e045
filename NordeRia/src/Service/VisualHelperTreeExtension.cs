/*
 * Searches a WPF visual tree below a given element, by exact name, by part of a name or by type,
 * and adds a helper that replaces an ObservableCollection's contents. The searches recurse through
 * VisualTreeHelper and do not include the starting element itself. GetChildsByBlueName builds on
 * GetChildsByType.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace NordeRia.Service
{
    /// <summary>
    /// 可视树查找
    /// </summary>
    public static class VisualHelperTreeExtension
    {
        /// <summary>
        /// 按名称查找第一个子元素，找不到时返回 null
        /// </summary>
        public static T GetChildByName<T>(this DependencyObject parent, string name) where T : FrameworkElement
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T element = child as T;
                if (element != null && element.Name == name)
                {
                    return element;
                }
                // Descends into each child before moving to its next sibling, so a match deep
                // under an earlier child wins over a later sibling with the same name. Null means
                // no element of type T anywhere below has that name.
                T found = GetChildByName<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// 名称中含有指定文字的全部子元素
        /// </summary>
        public static List<T> GetChildsByBlueName<T>(this DependencyObject parent, string namePart) where T : FrameworkElement
        {
            List<T> list = new List<T>();
            foreach (T element in GetChildsByType<T>(parent))
            {
                // Name matching is case-sensitive, and elements with no name are skipped.
                if (!string.IsNullOrEmpty(element.Name) && element.Name.Contains(namePart))
                {
                    list.Add(element);
                }
            }
            return list;
        }

        /// <summary>
        /// 指定类型的全部子元素
        /// </summary>
        public static IEnumerable<T> GetChildsByType<T>(this DependencyObject parent) where T : DependencyObject
        {
            // Results are yielded lazily, so the tree is walked only as the caller enumerates it
            // and reflects the tree's state at that moment.
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (T grandchild in GetChildsByType<T>(child))
                {
                    yield return grandchild;
                }
            }
        }
    }

    /// <summary>
    /// 集合扩展
    /// </summary>
    public static class CollectionExtension
    {
        /// <summary>
        /// 用源序列的内容替换目标集合
        /// </summary>
        public static void ToObservableCollection<T>(this IEnumerable<T> source, ObservableCollection<T> target)
        {
            // Copying the source first lets it be a query over target itself. Clearing target
            // before reading such a query would leave nothing to add.
            List<T> items = new List<T>(source);
            target.Clear();
            foreach (T item in items)
            {
                target.Add(item);
            }
        }
    }
}
