using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Utils;
using Xunit;

namespace NordeRia.Tests
{
    public class LoginTests : TillTestBase
    {
        private JObject Login(string[] keys, string[] values)
        {
            string result = HttpUtils.request(Constants.SERVER_URL + "/pos/login/tologin.do", keys, values);
            return JObject.Parse(result);
        }

        [Fact]
        public void QuickLoginIsAcceptedWithTheRightPasswordAndRefusedWithAWrongOne()
        {
            string[] keys = { "type", "user", "pwd", "deviceid", "devicename" };
            JObject ok = Login(keys, new[] { "1", "13800000001", "123456", BaseService.GetHWUniqueID(), BaseService.GetMachineName() });
            Assert.Equal("1", ok["type"].ToString());
            Assert.Equal("101", ok["data"]["storeid"].ToString());

            JObject refused = Login(keys, new[] { "1", "13800000001", "bad", BaseService.GetHWUniqueID(), BaseService.GetMachineName() });
            Assert.Equal("0", refused["type"].ToString());
            Assert.False(string.IsNullOrWhiteSpace(refused["msg"].ToString()));
        }

        [Fact]
        public void NormalLoginTakesStoreAccountUserCodeAndPassword()
        {
            string[] keys = { "type", "account", "user", "pwd", "deviceid", "devicename" };
            JObject ok = Login(keys, new[] { "2", "nordemart", "002", "654321", "dev", "pc" });
            Assert.Equal("1", ok["type"].ToString());
            Assert.Equal("002", ok["data"]["usercode"].ToString());
            Assert.Equal("0", Login(keys, new[] { "2", "nordemart", "002", "123456", "dev", "pc" })["type"].ToString());
        }

        [Fact]
        public void ServerDownGivesNoReply()
        {
            Assert.Null(HttpUtils.request("http://127.0.0.1:1/pos/login/tologin.do", new[] { "type" }, new[] { "1" }));
        }

        [Fact]
        public void SavedPasswordRoundTripsThroughDes()
        {
            string saved = EncryptionUtils.DESEncode("123456");
            Assert.NotEqual("123456", saved);
            Assert.Equal("123456", EncryptionUtils.DESDecode(saved));
            Assert.Equal(string.Empty, EncryptionUtils.DESDecode("not base64"));
        }
    }
}
