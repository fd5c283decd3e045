using System.Windows;

namespace ZaldezoTelvilorWPFScreenKeyboard.Example
{
    public partial class App : Application
    {
    }
}
