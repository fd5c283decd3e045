/*
 * Checks two values used at login: the cashier record saved by a sync, which local login compares
 * against, and the client version offered by the update check. The cashier is found by account or
 * mobile number with an MD5 password, and an unknown name gives null.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Utils;
using PosServer;
using Xunit;

namespace NordeRia.Tests
{
    public class LoginValuesTests : TillTestBase
    {
        [Fact]
        public void LocalLoginChecksTheCashierStoredByTheLastOnlineLogin()
        {
            BaseService.SetLoginStoreId("101");
            CompareSynVersion.InsertCashier(ClientSynRequest.CheckCashier(1, 20));

            Cashier cashier = AccountDbService.GetCashierAccount("zhangsan");
            Assert.Equal(EncryptionUtils.Md5("123456"), cashier.Password);
            Assert.Equal("zhangsan", AccountDbService.GetCashierAccount("13800000001").Account);
            Assert.Null(AccountDbService.GetCashierAccount("nobody"));
        }

        [Fact]
        public async Task UpdateCheckOffersTheNewerClientTheServerHolds()
        {
            string seed = Path.Combine(Folder, "seed.json");
            // Only the versionname text in the copied seed changes. The running server is stopped
            // first so a new host can serve that seed at the same Url.
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")).Replace("\"versionname\": \"1.0.0.0\"", "\"versionname\": \"1.2.0.0\""));
            await Server.StopAsync();
            using (PosServerHost.Start(Url, seed, 3))
            {
                Assert.Equal("1.2.0.0", AutoUpdateService.CheckUpdate().versionname);
            }
        }
    }
}
