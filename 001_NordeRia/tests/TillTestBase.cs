using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using NordeRia;
using PosServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NordeRia.Tests
{
    /// <summary>
    /// Each test gets an empty local database in its own folder and its own server stand-in on a free loopback port,
    /// whose barcode payments wait 3 s for the customer.
    /// </summary>
    public abstract class TillTestBase : IDisposable
    {
        protected readonly string Folder;
        protected readonly string Url;
        protected readonly WebApplication Server;

        protected TillTestBase()
        {
            Folder = Path.Combine(Path.GetTempPath(), "norderia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            DbUtils.InitDataBase();
            BaseService.SetLoginStoreId(null);
            BaseService.SetLoginParentStoreId(null);
            BaseService.LoginAccount = BaseService.LoginCode = BaseService.LoginID = BaseService.LoginShort = null;
            Url = "http://127.0.0.1:" + FreePort();
            Server = PosServerHost.Start(Url, null, 3);
            Constants.SERVER_URL = Url;
            Constants.ShouQianBa_URI = Url;
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Server.StopAsync().GetAwaiter().GetResult();
            Environment.CurrentDirectory = Path.GetTempPath();
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
