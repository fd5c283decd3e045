/*
 * Looks up a local cashier record by account or mobile number with a single query on the cashier
 * table.
 */
using System.Data.SQLite;
using Dapper;
using NordeRia.Entity;

namespace NordeRia.Service
{
    /// <summary>
    /// 本地收银员账号
    /// </summary>
    public static class AccountDbService
    {
        /// <summary>
        /// 按账号或手机号取收银员，没有时返回 null
        /// </summary>
        public static Cashier GetCashierAccount(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                return null;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // When one row matches by Account and another by Mobile, the ORDER BY puts the
                // Account match first, then the lowest Id. For example, a cashier with account
                // "1380" beats one whose mobile is "1380".
                return conn.QueryFirstOrDefault<Cashier>("SELECT Id, Userid, Storeid, Name, Account, Mobile, Password, Sex, Qq, Email, Mindiscount FROM cashier"
                    + " WHERE Account = @username OR Mobile = @username ORDER BY CASE WHEN Account = @username THEN 0 ELSE 1 END, Id LIMIT 1", new { username });
            }
        }
    }
}
