/*
 * Tests member features against the test server: top-ups and their bill numbers, points exchange,
 * an empty exchange reply, and the mobile-number check. Member and TopUp post the member query and
 * the top-up payload directly through HttpUtils.request. Each test then reads the member back to
 * see the server's new balance or points. The constructor stores device code 01 and a VIP_MONEY
 * parameter for store 101.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Utils;
using Xunit;

namespace NordeRia.Tests
{
    public class MemberTests : TillTestBase
    {
        public MemberTests()
        {
            // The top-up bill number checked below begins with 01, the device code stored here.
            LogIn(new Sysparms(101, Constants.DEVICE_CODE, "01"), new Sysparms(101, Constants.VIP_MONEY, "1"));
        }

        /// <summary>
        /// The lookup ClientSynRequest.GetMemberinfo sends, read back through its GetMember;
        /// GetMemberinfo itself calls CMessageBox, so it cannot run without WPF.
        /// </summary>
        private static memberinfo Member(string code)
        {
            int storeid = int.Parse(BaseService.GetLoginStoreId());
            memberinfo query = new memberinfo();
            query.code = code;
            query.Storeid = storeid;
            query.ParentStoreid = int.Parse(BaseService.GetLoginParentStoreId());
            query.usercode = BaseService.GetLoginCode();
            query.devicecode = BaseService.GetDeviceCode(storeid);
            // The query travels as one form field named json. A reply type of "1" marks success,
            // and the member fields sit under data.
            JObject reply = JObject.Parse(HttpUtils.request(Constants.SERVER_URL + "/memberinfo/query.do", new[] { "json" }, new[] { JsonConvert.SerializeObject(query) }));
            Assert.Equal("1", reply["type"].ToString());
            memberinfo meminfo = new memberinfo();
            ClientSynRequest.GetMember((JObject)reply["data"], meminfo);
            return meminfo;
        }

        /// <summary>
        /// The top-up MemberAddMoney.AddMoney builds for the member window's member.
        /// </summary>
        private static JObject TopUp(memberinfo meminfo, string billno, decimal addmoney, decimal sendmoney)
        {
            membersales sale = new membersales();
            sale.membercode = meminfo.code;
            sale.storeid = int.Parse(BaseService.GetLoginStoreId());
            sale.userid = int.Parse(BaseService.GetLoginUserId());
            sale.billno = billno;
            sale.paymethod = "1";
            sale.type = "1";
            sale.ywmoney = addmoney;
            // The bonus is added to the paid amount: 100 paid plus 10 bonus credits 110, and
            // nowmoney is the old balance plus that sum.
            sale.realmoney = addmoney + sendmoney;
            sale.sendmoney = sendmoney;
            sale.nowmoney = meminfo.nowmoney + addmoney + sendmoney;
            sale.memo = "会员充值";
            sale.operatorcode = BaseService.LoginCode;
            string reply = HttpUtils.request(Constants.SERVER_URL + "/memberinfo/ywmx.do", new[] { "json" }, new[] { JsonConvert.SerializeObject(sale) });
            return JObject.Parse(reply);
        }

        [Fact]
        public void ATopUpRaisesTheBalanceAndTheNextTopUpTakesTheNextNumber()
        {
            memberinfo meminfo = Member("80000001");
            string first = MemberService.GetOperBillNo();
            // The bill number is a prefix, the date as yyMMdd, and a four-digit counter starting
            // at 0001.
            Assert.Equal("01001" + System.DateTime.Now.ToString("yyMMdd") + "0001", first);

            Assert.Equal("1", TopUp(meminfo, first, 100m, 10m)["type"].ToString());
            // The counter advances only through this call after a successful top-up, which is why
            // the next bill ends in 0002.
            MemberService.UpdateBillNoCounter();
            meminfo = Member("80000001");
            // 310 is the starting balance of 200 plus 100 plus 10. The second top-up adds 50,
            // giving 360.
            Assert.Equal(310m, meminfo.nowmoney);
            // After the first top-up, the stored counter for store 101 reads "1".
            Assert.Equal("1", BaseService.GetLastAddMoneyNo(101));

            string second = MemberService.GetOperBillNo();
            Assert.EndsWith("0002", second);
            Assert.Equal("1", TopUp(meminfo, second, 50m, 0m)["type"].ToString());
            Assert.Equal(360m, Member("80000001").nowmoney);
        }

        [Fact]
        public void AnExchangeLowersTheUsablePointsAndOneBeyondThemIsRefused()
        {
            memberinfo meminfo = Member("80000001");
            // The first exchange leaves 200 usable points, less than the needcount of 300, so
            // repeating it is refused and the points stay at 200.
            MemberExchangeInfo tissue = new MemberExchangeInfo { productid = 10, needcount = 300, count = 2, select = 1 };

            Assert.True(ClientSynRequest.UpdateMemberExchange(meminfo, tissue));
            Assert.Equal(200, Member("80000001").useablepoint);
            Assert.False(ClientSynRequest.UpdateMemberExchange(meminfo, tissue));
            Assert.Equal(200, Member("80000001").useablepoint);
        }

        [Fact]
        public void AnEmptyReplyToAGiftExchangeIsNoExchange()
        {
            string url = "http://127.0.0.1:" + FreePort();
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(url + "/");
                server.Start();
                // The background loop closes every request at once, so the client gets a reply
                // with no body.
                Task.Run(() =>
                {
                    while (true)
                    {
                        server.GetContext().Response.Close();
                    }
                });
                // Repointing the shared server URL sends the exchange to this listener. Empty
                // member and gift objects suffice, since only the empty reply decides the result.
                Constants.SERVER_URL = url;
                Assert.False(ClientSynRequest.UpdateMemberExchange(new memberinfo(), new MemberExchangeInfo()));
            }
        }

        /// <summary>
        /// The mobile number a member is bound to: eleven digits, nothing else.
        /// </summary>
        [Fact]
        public void OnlyAnElevenDigitMobileNumberIsTakenForBinding()
        {
            Assert.True(RegExpService.IsHandset("13800000001"));
            // A comma or a twelfth digit is refused, so the check must match the whole string, not
            // just part of it.
            Assert.False(RegExpService.IsHandset("1,123456789"));
            Assert.False(RegExpService.IsHandset("138000000012"));
        }
    }
}
