/*
 * Writes synced server data into local tables: settings, goods, categories, goods multi-codes,
 * members, cashiers, employees and payment methods. Each list method opens its own connection and
 * transaction, runs one statement per item and commits only after all of them. An exception
 * therefore leaves that call's rows unwritten, because disposing an uncommitted transaction rolls
 * it back. A null list is ignored. Apart from goods deletes, rows missing from a list stay as they
 * are. Settings pass straight through to DbService.InsertSysParams.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using Dapper;
using NordeRia.Entity;

namespace NordeRia.Service
{
    /// <summary>
    /// 把同步下来的数据写入本地库，每个方法一个事务
    /// </summary>
    public static class CompareSynVersion
    {
        /// <summary>
        /// 保存单个参数，按门店和键覆盖
        /// </summary>
        public static void SaveSysParams(Sysparms parm)
        {
            DbService.InsertSysParams(parm);
        }

        /// <summary>
        /// 保存多个参数，按门店和键覆盖
        /// </summary>
        public static void UpdateSysParams(List<Sysparms> parms)
        {
            // A null list returns without touching the database.
            if (parms == null)
            {
                return;
            }
            DbService.InsertSysParams(parms);
        }

        /// <summary>
        /// 按 Id 新增或更新商品（保留本地促销标记），并删除已删除的商品
        /// </summary>
        public static void UpdateGoods(List<Goods> goods, List<long> deletedIds)
        {
            // An upsert keyed on Id: ON CONFLICT needs a unique key on goods.Id and an SQLite
            // build with upsert support. A new row stores the server's promo, but the update list
            // leaves promo out, so an existing row keeps its local value.
            const string sql = "INSERT INTO goods (Id, Storeid, Code, Name, Helpcode, Shortname, Unitid, Unitname, Selltype, Inventory, Valuationtype, Typeid, Brandid, Importprice, Sellprice, Vipprice, Minprice, State, Venderid, Packcode, ChangePrice, Packminprice, PackVipprice, PackSellprice, Specification, Image, Size, PluCode, promo)"
                + " VALUES (@Id, @Storeid, @Code, @Name, @Helpcode, @Shortname, @Unitid, @Unitname, @Selltype, @Inventory, @Valuationtype, @Typeid, @Brandid, @Importprice, @Sellprice, @Vipprice, @Minprice, @State, @Venderid, @Packcode, @ChangePrice, @Packminprice, @PackVipprice, @PackSellprice, @Specification, @Image, @Size, @PluCode, @promo)"
                + " ON CONFLICT(Id) DO UPDATE SET Storeid = excluded.Storeid, Code = excluded.Code, Name = excluded.Name, Helpcode = excluded.Helpcode, Shortname = excluded.Shortname,"
                + " Unitid = excluded.Unitid, Unitname = excluded.Unitname, Selltype = excluded.Selltype, Inventory = excluded.Inventory, Valuationtype = excluded.Valuationtype,"
                + " Typeid = excluded.Typeid, Brandid = excluded.Brandid, Importprice = excluded.Importprice, Sellprice = excluded.Sellprice, Vipprice = excluded.Vipprice,"
                + " Minprice = excluded.Minprice, State = excluded.State, Venderid = excluded.Venderid, Packcode = excluded.Packcode, ChangePrice = excluded.ChangePrice,"
                + " Packminprice = excluded.Packminprice, PackVipprice = excluded.PackVipprice, PackSellprice = excluded.PackSellprice, Specification = excluded.Specification,"
                + " Image = excluded.Image, Size = excluded.Size, PluCode = excluded.PluCode";
            // One transaction covers both the upserts and the deletes, so nothing is visible until
            // the commit at the end.
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                if (goods != null)
                {
                    foreach (Goods item in goods)
                    {
                        // Dapper binds each @name to the anonymous member with the same name, and
                        // passing tran ties the command to the open transaction.
                        conn.Execute(sql, new
                        {
                            item.Id, item.Storeid, item.Code, item.Name, item.Helpcode, item.Shortname, item.Unitid, item.Unitname, item.Selltype,
                            item.Inventory, item.Valuationtype, item.Typeid, item.Brandid, item.Importprice, item.Sellprice, item.Vipprice, item.Minprice,
                            item.State, item.Venderid, item.Packcode, item.ChangePrice, item.Packminprice, item.PackVipprice, item.PackSellprice,
                            item.Specification, item.Image, item.Size, item.PluCode, item.promo
                        }, tran);
                    }
                }
                if (deletedIds != null)
                {
                    foreach (long id in deletedIds)
                    {
                        // Deletes run after the upserts, so an Id that is both sent and listed as
                        // deleted ends up removed. An unknown Id deletes nothing.
                        conn.Execute("DELETE FROM goods WHERE Id = @id", new { id }, tran);
                    }
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 按 Id 新增或覆盖商品类别
        /// </summary>
        public static void InsertCategories(List<Categories> categories)
        {
            // INSERT OR REPLACE deletes any row that conflicts on a unique key and inserts a fresh
            // one. Columns not listed here are therefore reset to their defaults rather than kept.
            const string sql = "INSERT OR REPLACE INTO categories (Id, Storeid, Name, Code, Pid, Level) VALUES (@Id, @Storeid, @Name, @Code, @Pid, @Level)";
            if (categories == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (Categories item in categories)
                {
                    conn.Execute(sql, new { item.Id, item.Storeid, item.Name, item.Code, item.Pid, item.Level }, tran);
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 按 Id 新增或覆盖商品多码
        /// </summary>
        public static void InsertGoodsMultCode(List<Goodsmultcodes> codes)
        {
            const string sql = "INSERT OR REPLACE INTO goodsmultcodes (Id, Storeid, Code, Goodsid) VALUES (@Id, @Storeid, @Code, @Goodsid)";
            if (codes == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (Goodsmultcodes item in codes)
                {
                    conn.Execute(sql, new { item.Id, item.Storeid, item.Code, item.Goodsid }, tran);
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 写入会员：同卡号的旧记录被替换
        /// </summary>
        public static void InsertMembers(List<memberinfo> members)
        {
            // A plain INSERT, so the delete before it is what prevents duplicate codes.
            const string sql = "INSERT INTO memberinfo (userid, Storeid, ParentStoreid, code, name, level, levelcode, mobile, sex, birthday, email, totalpoint, useablepoint, pwd, nowmoney, paycount, paymoney, status, devicecode, usercode, prefetype, percent, Rechargetotal)"
                + " VALUES (@userid, @Storeid, @ParentStoreid, @code, @name, @level, @levelcode, @mobile, @sex, @birthday, @email, @totalpoint, @useablepoint, @pwd, @nowmoney, @paycount, @paymoney, @status, @devicecode, @usercode, @prefetype, @percent, @Rechargetotal)";
            if (members == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (memberinfo item in members)
                {
                    // Members are matched by code, not by userid. Within one list the last item
                    // with a given code wins, and rows under other codes are untouched.
                    conn.Execute("DELETE FROM memberinfo WHERE code = @code", new { item.code }, tran);
                    conn.Execute(sql, new
                    {
                        item.userid, item.Storeid, item.ParentStoreid, item.code, item.name, item.level, item.levelcode, item.mobile, item.sex,
                        item.birthday, item.email, item.totalpoint, item.useablepoint, item.pwd, item.nowmoney, item.paycount, item.paymoney,
                        item.status, item.devicecode, item.usercode, item.prefetype, item.percent, item.Rechargetotal
                    }, tran);
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 按 Id 新增或覆盖收银员
        /// </summary>
        public static void InsertCashier(List<Cashier> cashiers)
        {
            // Replaces by Id, so each cashier Id keeps only the newest row for
            // AccountDbService.GetCashierAccount to find.
            const string sql = "INSERT OR REPLACE INTO cashier (Id, Userid, Storeid, Name, Account, Mobile, Password, Sex, Qq, Email, Mindiscount)"
                + " VALUES (@Id, @Userid, @Storeid, @Name, @Account, @Mobile, @Password, @Sex, @Qq, @Email, @Mindiscount)";
            if (cashiers == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (Cashier item in cashiers)
                {
                    conn.Execute(sql, new { item.Id, item.Userid, item.Storeid, item.Name, item.Account, item.Mobile, item.Password, item.Sex, item.Qq, item.Email, item.Mindiscount }, tran);
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 按 id 新增或覆盖营业员
        /// </summary>
        public static void InsertSaleUsers(List<employeeInfo> employees)
        {
            // INSERT OR REPLACE keyed on id; columns outside this list are reset whenever a row is
            // replaced.
            const string sql = "INSERT OR REPLACE INTO employeeinfo (id, internalid, userid, storeid, code, name, createtime, updatetime, status, bak, remark, deletestatus)"
                + " VALUES (@id, @internalid, @userid, @storeid, @code, @name, @createtime, @updatetime, @status, @bak, @remark, @deletestatus)";
            if (employees == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (employeeInfo item in employees)
                {
                    conn.Execute(sql, new
                    {
                        item.id, item.internalid, item.userid, item.storeid, item.code, item.name, item.createtime, item.updatetime,
                        status = (int)item.status, item.bak, item.remark, deletestatus = (int)item.deletestatus
                    }, tran);
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 按 id 新增或覆盖支付方式
        /// </summary>
        public static void InsertPayMethods(List<payMethod> methods)
        {
            // Only the ids in the list are written; a payment method missing from the list keeps
            // its old row.
            const string sql = "INSERT OR REPLACE INTO paymethod (id, storeid, code, name, seq, shortkey) VALUES (@id, @storeid, @code, @name, @seq, @shortkey)";
            if (methods == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (payMethod item in methods)
                {
                    conn.Execute(sql, new { item.id, item.storeid, item.code, item.name, item.seq, item.shortkey }, tran);
                }
                tran.Commit();
            }
        }
    }
}
