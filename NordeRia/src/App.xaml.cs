/*
 * Enforces a single running instance of the application through a named system mutex that the App
 * constructor creates.
 */
using System.IO;
using System.Reflection;
using System.Threading;

namespace NordeRia
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private Mutex mut;
        public bool createdNew;
        public App()
        {
            bool initiallyOwned = true;
            string mutexName = Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name);
            mut = new Mutex(initiallyOwned, mutexName,out createdNew);
            // initiallyOwned is always true here, so only createdNew decides: false means another
            // process already created a mutex with this name.
            if (!initiallyOwned || !createdNew)
            {
                MessageBox.Show("已有一个云POS在运行!");
                System.Windows.Application.Current.Shutdown();
            }
        }
    }
}
