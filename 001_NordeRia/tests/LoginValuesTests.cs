using System.Collections.Generic;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Utils;
using Xunit;

namespace NordeRia.Tests
{
    public class LoginValuesTests : TillTestBase
    {
        [Fact]
        public void LoginValuesSavedAtLoginAreReadBackOnTheNextStart()
        {
            CompareSynVersion.UpdateSysParams(new List<Sysparms>
            {
                new Sysparms(0, Constants.LAST_LOGIN_STORE_ID, "101"),
                new Sysparms(0, Constants.LAST_LOGIN_PARENT_STORE_ID, "100"),
                new Sysparms(0, Constants.LAST_LOGIN_USERID, "1001"),
                new Sysparms(0, Constants.LAST_LOGIN_CODE, "001"),
                new Sysparms(0, Constants.LAST_LOGIN_PW, EncryptionUtils.DESEncode("123456")),
                new Sysparms(0, Constants.MIN_DISCOUNT, "60"),
                new Sysparms(101, Constants.StoreCode, "NR0101")
            });
            CompareSynVersion.UpdateSysParams(new List<Sysparms> { new Sysparms(0, Constants.LAST_LOGIN_CODE, "002") });

            Assert.Equal("101", BaseService.GetLoginStoreId());
            Assert.Equal("100", BaseService.GetLoginParentStoreId());
            Assert.Equal("1001", BaseService.GetLoginUserId());
            Assert.Equal("002", BaseService.GetLoginCode());
            Assert.Equal("123456", EncryptionUtils.DESDecode(BaseService.GetLoginPW()));
            Assert.Equal(60m, BaseService.GetMinDiscount());
            Assert.Equal("NR0101", BaseService.GetStoreCode(101));
            Assert.Equal(string.Empty, BaseService.GetStoreCode(102));
        }

        [Fact]
        public void LocalLoginChecksTheCashierStoredByTheLastOnlineLogin()
        {
            BaseService.SetLoginStoreId("101");
            CompareSynVersion.InsertCashier(ClientSynRequest.CheckCashier(1, 20));

            Cashier cashier = AccountDbService.GetCashierAccount("zhangsan");
            Assert.Equal(EncryptionUtils.Md5("123456"), cashier.Password);
            Assert.NotEqual(EncryptionUtils.Md5("654321"), cashier.Password);
            Assert.Equal("zhangsan", AccountDbService.GetCashierAccount("13800000001").Account);
            Assert.Null(AccountDbService.GetCashierAccount("nobody"));
        }

        [Fact]
        public void UpdateCheckOffersNothingWhenTheServerHasNoNewerClient()
        {
            Assert.Null(AutoUpdateService.CheckUpdate());
        }
    }
}
