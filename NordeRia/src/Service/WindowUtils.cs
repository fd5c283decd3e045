/*
 * Removes the window's border and resizing, then maximizes it so it fills the screen it is on.
 */
using System.Windows;

namespace NordeRia.Service
{
    /// <summary>
    /// 窗口工具
    /// </summary>
    public static class WindowUtils
    {
        /// <summary>
        /// 无边框铺满窗口所在的屏幕
        /// </summary>
        public static void GoFullscreen(Window window)
        {
            window.WindowStyle = WindowStyle.None;
            window.ResizeMode = ResizeMode.NoResize;
            window.WindowState = WindowState.Maximized;
        }
    }
}
