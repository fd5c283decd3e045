using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using NordeRia;
using NordeRia.Entity;
using NordeRia.Service;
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
            // Set before InitDataBase, so the database is initialised with this folder as the
            // working directory.
            Environment.CurrentDirectory = Folder;
            DbUtils.InitDataBase();
            BaseService.SetLoginStoreId(null);
            BaseService.SetLoginParentStoreId(null);
            BaseService.LoginAccount = BaseService.LoginCode = BaseService.LoginID = BaseService.LoginShort = null;
            Program.SysParainfo = new parainfo();
            Program.promotion = null;
            Url = "http://127.0.0.1:" + FreePort();
            Server = PosServerHost.Start(Url, null, 3);
            Constants.SERVER_URL = Url;
            Constants.ShouQianBa_URI = Url;
        }

        /// <summary>
        /// The values an online login to store 101 (parent 100) as cashier 1001 / 001 leaves behind, plus any others.
        /// </summary>
        protected static void LogIn(params Sysparms[] more)
        {
            BaseService.SetLoginStoreId("101");
            BaseService.SetLoginParentStoreId("100");
            List<Sysparms> list = new List<Sysparms>
            {
                new Sysparms(0, Constants.LAST_LOGIN_USERID, "1001"),
                new Sysparms(0, Constants.LAST_LOGIN_CODE, "001")
            };
            list.AddRange(more);
            CompareSynVersion.UpdateSysParams(list);
        }

        /// <summary>
        /// The goods part of the start-up sync, in one page.
        /// </summary>
        protected static void SyncGoods()
        {
            List<Goods> goods = new List<Goods>();
            List<long> deleted = new List<long>();
            bool checkdel = false;
            // Reads page 1 with a page size of 5000. The deleted ids and checkdel come back by
            // reference, and the deleted ids are passed on to UpdateGoods.
            ClientSynRequest.CheckInfos(1, 5000, goods, ref deleted, ref checkdel);
            CompareSynVersion.UpdateGoods(goods, deleted);
        }

        protected static int FreePort()
        {
            // Port 0 makes the OS pick an unused loopback port, which is read back before the
            // listener stops.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Server.StopAsync().GetAwaiter().GetResult();
            Program.SysParainfo = new parainfo();
            // Moves the working directory out of Folder before it is deleted.
            Environment.CurrentDirectory = Path.GetTempPath();
            // Closes pooled SQLite connections so that they do not keep the database file open.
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
