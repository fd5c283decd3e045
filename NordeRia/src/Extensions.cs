using System.Windows.Input;

/// 绑定所需要的扩展
public static class Extensions
{
    /// <summary>
    /// 据命令字符"Text"值 返回 RoutedUICommand对象
    /// </summary>
    /// <param name="ds"></param>
    /// <param name="Name">待绑定的命令字符名"NameText"</param>
    /// <returns>RoutedUICommand</returns>

    public static RoutedUICommand GetRoutedUICommandByText(this CommandBindingCollection ds, string Name)
    {
        int _i = -1;
        // Returns null for a null or empty collection, and for an empty Name.
        if (ds == null || ds.Count <= 0)
        {
            return null;
        }
        if (string.IsNullOrEmpty(Name))
        {
            return null;
        }
        // Every binding's Command must be a RoutedUICommand, or the cast throws.
        for (int i = 0; i < ds.Count; i++)
        {
            RoutedUICommand cm =
                ((RoutedUICommand)(ds[i].Command));
            if (cm.Text == Name)
            {
                _i = i;
                break;
            }
        }
        // When no command's Text matches Name, null is returned.
        return _i < 0 ? null : ((RoutedUICommand)(ds[_i].Command));
    }

}
