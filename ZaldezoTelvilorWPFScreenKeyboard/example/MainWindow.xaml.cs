/*
 * Code-behind for the example window; it only loads the window's markup.
 */
using System.Windows;

namespace ZaldezoTelvilorWPFScreenKeyboard.Example
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
