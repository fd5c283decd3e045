/*
 * Local SQLite data access built on Dapper: every public method gets a fresh connection from
 * DbUtils.getConnection, runs parameterized SQL and disposes the connection before returning, so
 * calls share no connection or transaction state. Writes that touch several rows (parameter
 * groups, scale goods, held-bill lines, sale lines, payment details) run in one SQLiteTransaction
 * that is committed only after the last statement, and disposing an uncommitted transaction rolls
 * it back. Readers either return lists or refill an ObservableCollection through Fill, several of
 * them renumbering rowno from 1. InsertPaymentInfo stores a sale header and sets sell.Id, the
 * value that PaymentRelaInfo and PaymentDetail rows carry in PaymentId and that the detail readers
 * filter and join on. A CreateTime left at DateTime.MinValue becomes null and is replaced in SQL
 * by the local time of the insert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Dapper;
using NordeRia.Entity;

namespace NordeRia.Service
{
    /// <summary>
    /// 本地 SQLite 数据访问
    /// </summary>
    public static class DbService
    {
        /// <summary>
        /// Shared by all three GetPaymentInfo overloads so they fill the same SellInfo properties;
        /// InsertPaymentInfo keeps its own column list, so a new column has to be added in both
        /// places.
        /// </summary>
        private const string PaymentInfoColumns = "Id, note, RelaNote, paymethod, total, original, received, change, duein, userid, storeid, parentstoreid, employee, cashier, membercode, bak, IsUpdate, CreateTime";
        /// <summary>
        /// Read list for GetPaymentRelaInfo; it includes Id so rows read back can later be updated
        /// by UpdatePaymentRelaInfoRcount.
        /// </summary>
        private const string PaymentRelaInfoColumns = "Id, PaymentId, rowno, productid, shopcode, goodsname, count, Rcount, price, original, total, IsPromo, PromoId, CreateTime";
        /// <summary>
        /// Every column carries the alias d because the reconciliation query joins PaymentInfo p,
        /// which also has Id, paymethod, total, bak and CreateTime; without the prefix those names
        /// would be ambiguous in the join.
        /// </summary>
        private const string PaymentDetailColumns = "d.Id, d.PaymentId, d.rowno, d.paymethod, d.total, d.rate, d.bak, d.CreateTime, d.wx_trade, d.wx_refund, d.wx_client_sn";
        private const string NowDefault = "datetime('now','localtime')";

        #region 通用
        /// <summary>
        /// 执行一段 SQL，出错时抛出异常
        /// </summary>
        public static void ExecuteSql(string sql)
        {
            // The using block disposes the connection even when Execute throws; the exception
            // reaches the caller unchanged.
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // The text runs as given, with no parameters bound.
                conn.Execute(sql);
            }
        }

        /// <summary>
        /// 字符串转编号，不是数字时返回 null
        /// </summary>
        private static long? ParseId(string value)
        {
            long id;
            // Integer style with the invariant culture accepts surrounding white space and a
            // leading sign: " 12" gives 12, while "12a", null, an empty string or a value beyond
            // the long range all give null.
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
            {
                return id;
            }
            return null;
        }

        /// <summary>
        /// 时间转库内文本，未赋值（MinValue）时返回 null，由表的默认值取当前时间
        /// </summary>
        private static string ToDbTime(DateTime time)
        {
            // MinValue is the "not set" marker; returning null lets the COALESCE in each INSERT
            // fall back to the local time.
            if (time == DateTime.MinValue)
            {
                return null;
            }
            // Fixed 24-hour layout with the invariant culture, so 2:05:09 PM becomes "14:05:09".
            // This is the same shape datetime('now','localtime') produces, which keeps the text
            // comparisons and ORDER BY CreateTime in the queries chronological.
            return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 清空集合后按顺序加入
        /// </summary>
        private static void Fill<T>(ObservableCollection<T> list, IEnumerable<T> rows)
        {
            // The list is cleared before rows is enumerated, so an exception while reading rows
            // leaves the list empty rather than half-replaced.
            list.Clear();
            foreach (T row in rows)
            {
                list.Add(row);
            }
        }

        /// <summary>
        /// 按查询条件拼出 WHERE 子句，值全部走参数
        /// </summary>
        private static string BuildQueryWhere(tradequeryInfo query, DynamicParameters param, string alias, bool withNote)
        {
            // Each filter set to a non-default value adds one condition and a matching parameter;
            // alias prefixes the columns, for example "p." when PaymentInfo is joined. With userid
            // 5 and mindate set, the result is " WHERE userid = @userid AND CreateTime >=
            // @mindate".
            List<string> where = new List<string>();
            // A null query adds no conditions, so the caller's query returns every row.
            if (query != null)
            {
                // Zero means "any" for userid and storeid, so a real id of 0 cannot be used as a
                // filter.
                if (query.userid != 0)
                {
                    where.Add(alias + "userid = @userid");
                    param.Add("userid", query.userid);
                }
                if (query.storeid != 0)
                {
                    where.Add(alias + "storeid = @storeid");
                    param.Add("storeid", query.storeid);
                }
                // withNote is false for tables without a note column, such as withdrawinfo.
                if (withNote && !string.IsNullOrEmpty(query.note))
                {
                    where.Add(alias + "note = @note");
                    param.Add("note", query.note);
                }
                // The date bounds are compared as text with CreateTime, so they must use the
                // "yyyy-MM-dd HH:mm:ss" shape; a maxdate holding only a date sorts before every
                // time on that day.
                if (!string.IsNullOrEmpty(query.mindate))
                {
                    where.Add(alias + "CreateTime >= @mindate");
                    param.Add("mindate", query.mindate);
                }
                if (!string.IsNullOrEmpty(query.maxdate))
                {
                    where.Add(alias + "CreateTime <= @maxdate");
                    param.Add("maxdate", query.maxdate);
                }
            }
            // An empty string when nothing is filtered lets callers append " ORDER BY ..."
            // directly.
            return where.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", where);
        }
        #endregion

        #region 参数
        /// <summary>
        /// 保存一组参数：先删除该门店该类型的全部参数，再逐条写入
        /// </summary>
        public static void InsertSysParams(ObservableCollection<Sysparms> parmlist, string storeid, string type)
        {
            // A non-numeric storeid skips the delete but still writes every parameter in the list.
            long? store = ParseId(storeid);
            // The delete and all upserts share one transaction; if any upsert throws before
            // Commit, the deleted rows come back on rollback.
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                if (store.HasValue)
                {
                    // Clearing the whole store/type group first removes keys that are no longer in
                    // the new list.
                    conn.Execute("DELETE FROM sysparms WHERE Storeid = @storeid AND Type = @type", new { storeid = store.Value, type }, tran);
                }
                // A null list with a valid store just empties that group.
                if (parmlist != null)
                {
                    foreach (Sysparms parm in parmlist)
                    {
                        // Each row is written with its own Storeid and Type, not the method
                        // arguments, so rows with other values are not covered by the delete
                        // above.
                        UpsertSysParam(conn, tran, parm);
                    }
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 保存单个参数，按门店和键覆盖
        /// </summary>
        public static void InsertSysParams(Sysparms parm)
        {
            // A single statement, so no transaction is opened.
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                UpsertSysParam(conn, null, parm);
            }
        }

        /// <summary>
        /// 在一个事务里保存多个参数，按门店和键覆盖
        /// </summary>
        internal static void InsertSysParams(IEnumerable<Sysparms> parms)
        {
            // A null parms throws inside the foreach before Commit, so nothing is written.
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (Sysparms parm in parms)
                {
                    UpsertSysParam(conn, tran, parm);
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// INSERT OR REPLACE only overwrites when the row clashes with a UNIQUE or PRIMARY KEY
        /// constraint of the sysparms table; tran may be null, in which case the statement runs on
        /// its own.
        /// </summary>
        private static void UpsertSysParam(SQLiteConnection conn, SQLiteTransaction tran, Sysparms parm)
        {
            conn.Execute("INSERT OR REPLACE INTO sysparms (Storeid, Type, Keyid, Keyvalue) VALUES (@Storeid, @Type, @Keyid, @Keyvalue)",
                new { parm.Storeid, parm.Type, parm.Keyid, parm.Keyvalue }, tran);
        }

        /// <summary>
        /// 读取门店参数，按键名写入 parainfo 的同名字符串属性
        /// </summary>
        public static void GetParamsForParaSet(string storeid, string type, parainfo pinfo)
        {
            long? store = ParseId(storeid);
            // A non-numeric store or a null pinfo returns without changes to pinfo.
            if (!store.HasValue || pinfo == null)
            {
                return;
            }
            List<Sysparms> rows;
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                rows = conn.Query<Sysparms>("SELECT Storeid, Type, Keyid, Keyvalue FROM sysparms WHERE Storeid = @storeid AND Type = @type",
                    new { storeid = store.Value, type }).ToList();
            }
            // Maps names to public, writable, non-indexed string instance properties; if two
            // properties share a name, the first one returned by reflection is kept.
            Dictionary<string, PropertyInfo> props = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo p in pinfo.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.PropertyType == typeof(string) && p.CanWrite && p.GetIndexParameters().Length == 0 && !props.ContainsKey(p.Name))
                {
                    props.Add(p.Name, p);
                }
            }
            foreach (Sysparms row in rows)
            {
                PropertyInfo prop;
                // Lookup uses the default case-sensitive comparer, so a Keyid must match a
                // property name exactly. Rows with a null or unknown Keyid are ignored, and
                // properties without a row keep their current value.
                if (row.Keyid != null && props.TryGetValue(row.Keyid, out prop))
                {
                    prop.SetValue(pinfo, row.Keyvalue, null);
                }
            }
        }

        /// <summary>
        /// 读取快捷键设置，参数值为 "Id,功能中文名,按键名,功能英文名"，按 Id 排序
        /// </summary>
        public static void GetParamsForShorCutKey(string parentstoreid, string type, ObservableCollection<shortcutkeyinfo> shortcutkeyinfoList)
        {
            // The list is cleared first, so a non-numeric parentstoreid leaves it empty.
            shortcutkeyinfoList.Clear();
            long? store = ParseId(parentstoreid);
            if (!store.HasValue)
            {
                return;
            }
            List<string> values;
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                values = conn.Query<string>("SELECT Keyvalue FROM sysparms WHERE Storeid = @storeid AND Type = @type",
                    new { storeid = store.Value, type }).ToList();
            }
            List<shortcutkeyinfo> items = new List<shortcutkeyinfo>();
            foreach (string value in values)
            {
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }
                // For example, "3,a,F5,b", where a and b are member names of the two enums, gives
                // Id 3, ShortCutKey F5 and those two functions; parts after the fourth are
                // ignored.
                string[] parts = value.Split(',');
                int id;
                EnumShortKeyCH funCh;
                EnumShortKeyEN funEn;
                // An entry is skipped when it has fewer than four parts, a non-integer id, or a
                // function text that Enum.TryParse rejects; that method also accepts numeric text
                // such as "2".
                if (parts.Length < 4
                    || !int.TryParse(parts[0].Trim(), out id)
                    || !Enum.TryParse(parts[1].Trim(), out funCh)
                    || !Enum.TryParse(parts[3].Trim(), out funEn))
                {
                    continue;
                }
                Key key;
                // An unrecognized key name keeps the entry with Key.None instead of dropping it;
                // the name match is case-sensitive.
                if (!Enum.TryParse(parts[2].Trim(), out key))
                {
                    key = Key.None;
                }
                items.Add(new shortcutkeyinfo { Id = id, FunCh = funCh, ShortCutKey = key, FunEn = funEn });
            }
            // OrderBy is stable, so entries with the same Id keep the order the database returned.
            Fill(shortcutkeyinfoList, items.OrderBy(c => c.Id));
        }
        #endregion

        #region 商品
        /// <summary>
        /// 标记参加促销的商品
        /// </summary>
        public static void UpdateGoodsPromoTrue(string productcode)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Matches on Code alone, so every row with that code is marked, whatever its
                // store.
                conn.Execute("UPDATE goods SET promo = 1 WHERE Code = @productcode", new { productcode });
            }
        }

        /// <summary>
        /// 清除全部商品的促销标记
        /// </summary>
        public static void UpdateGoodsPromoFalse()
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Only rows whose promo is not 0 are touched; rows with a NULL promo stay NULL
                // because NULL <> 0 is not true.
                conn.Execute("UPDATE goods SET promo = 0 WHERE promo <> 0");
            }
        }

        /// <summary>
        /// 门店商品数
        /// </summary>
        public static int GetGoodsCount(int storeid)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Returns 0 when the store has no goods.
                return conn.ExecuteScalar<int>("SELECT COUNT(*) FROM goods WHERE Storeid = @storeid", new { storeid });
            }
        }

        /// <summary>
        /// 按商品条码查商品
        /// </summary>
        public static Goods GetGoodsByCode(string code)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // LIMIT 1 without ORDER BY, so if several rows share the code, which one is
                // returned is up to SQLite; null when none match.
                return conn.QueryFirstOrDefault<Goods>("SELECT * FROM goods WHERE Code = @code LIMIT 1", new { code });
            }
        }

        /// <summary>
        /// 按一品多码查商品
        /// </summary>
        public static Goods GetGoodsByMultCode(string code)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Alternate codes are resolved through goodsmultcodes.Goodsid; there is no store
                // filter, and null is returned when nothing matches.
                return conn.QueryFirstOrDefault<Goods>("SELECT g.* FROM goods g INNER JOIN goodsmultcodes m ON m.Goodsid = g.Id WHERE m.Code = @code LIMIT 1", new { code });
            }
        }

        /// <summary>
        /// 按条码秤商品码查商品：PLU、商品码或条码秤商品的编号
        /// </summary>
        public static Goods GetGoodsByScaleCode(string code)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // One @code is tried three ways in a single query: as PluCode, as Code, or as the
                // branchid or partno of a goodsbranchinfo row whose item_no is a goods Code. With
                // no ORDER BY, the row picked when several match is up to SQLite.
                return conn.QueryFirstOrDefault<Goods>("SELECT * FROM goods WHERE PluCode = @code OR Code = @code OR Code IN (SELECT item_no FROM goodsbranchinfo WHERE branchid = @code OR partno = @code) LIMIT 1", new { code });
            }
        }

        /// <summary>
        /// 按计价方式查询门店商品，onlyPromo 为 true 时只取促销商品
        /// </summary>
        public static List<Goods> QueryGoods(int storeid, EnumValuationType valuationtype, bool onlyPromo)
        {
            // onlyPromo adds the promo = 1 condition; the ORDER BY gives a stable code order with
            // Id as the tie-breaker.
            string sql = "SELECT * FROM goods WHERE Storeid = @storeid AND Valuationtype = @valuationtype"
                + (onlyPromo ? " AND promo = 1" : string.Empty)
                + " ORDER BY Code, Id";
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // The enum is bound as the decimal text of its numeric value, so a member with
                // value 1 is compared as "1".
                return conn.Query<Goods>(sql, new { storeid, valuationtype = ((int)valuationtype).ToString(CultureInfo.InvariantCulture) }).ToList();
            }
        }

        /// <summary>
        /// 查询类别及其下级类别的商品，onlyPromo 为 true 时只取促销商品
        /// </summary>
        public static List<Goods> QueryGoods(long storeid, long categoryId, long categoryPid, bool onlyPromo)
        {
            // Matches the category itself and its direct children (Pid = categoryId) only; goods
            // in deeper levels are not included.
            string sql = "SELECT * FROM goods WHERE Storeid = @storeid"
                + " AND (Typeid = @categoryId OR Typeid IN (SELECT Id FROM categories WHERE Pid = @categoryId))"
                + (onlyPromo ? " AND promo = 1" : string.Empty)
                + " ORDER BY Code, Id";
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                return conn.Query<Goods>(sql, new { storeid, categoryId }).ToList();
            }
        }

        /// <summary>
        /// 门店商品类别
        /// </summary>
        public static void QueryCategories(int storeid, ObservableCollection<Categories> list)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Ordering by Level first lists all top-level categories before their children.
                Fill(list, conn.Query<Categories>("SELECT Id, Storeid, Name, Code, Pid, Level FROM categories WHERE Storeid = @storeid ORDER BY Level, Code, Id", new { storeid }));
            }
        }

        /// <summary>
        /// 电子秤商品，partno 为空时取全部
        /// </summary>
        public static void GetGoodsBranch(ObservableCollection<goodsbranchInfo> list, string partno)
        {
            // A null or empty partno returns every scale goods row.
            string sql = "SELECT * FROM goodsbranchinfo"
                + (string.IsNullOrEmpty(partno) ? string.Empty : " WHERE partno = @partno")
                + " ORDER BY Id";
            List<goodsbranchInfo> rows;
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                rows = conn.Query<goodsbranchInfo>(sql, new { partno }).ToList();
            }
            for (int i = 0; i < rows.Count; i++)
            {
                // rowno is the 1-based display position after ordering by Id, not a stored value.
                rows[i].rowno = i + 1;
            }
            Fill(list, rows);
        }

        /// <summary>
        /// 用当前列表替换全部电子秤商品
        /// </summary>
        public static void InsertGoodsBranch(ObservableCollection<goodsbranchInfo> list)
        {
            // Id and rowno are not in the column list; the database assigns Id.
            const string sql = "INSERT INTO goodsbranchinfo (branch_no, partno, branchid, item_no, weighing, usedate, bartype, unit, tare, packtype, packweight, packerror, account, other1, other2, other3, other4, other5, other6, other7, other8, name, shortname, sellprice, importprice, helpcode)"
                + " VALUES (@branch_no, @partno, @branchid, @item_no, @weighing, @usedate, @bartype, @unit, @tare, @packtype, @packweight, @packerror, @account, @other1, @other2, @other3, @other4, @other5, @other6, @other7, @other8, @name, @shortname, @sellprice, @importprice, @helpcode)";
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                // Delete-all and re-insert happen in one transaction, so a failed insert rolls
                // back and the old rows remain; a null list commits an empty table.
                conn.Execute("DELETE FROM goodsbranchinfo", null, tran);
                if (list != null)
                {
                    foreach (goodsbranchInfo item in list)
                    {
                        // The item itself is the parameter object, so Dapper binds each @name to
                        // the goodsbranchInfo property with that name.
                        conn.Execute(sql, item, tran);
                    }
                }
                tran.Commit();
            }
        }
        #endregion

        #region 支付方式与营业员
        /// <summary>
        /// 按编码取支付方式，没有时返回 null
        /// </summary>
        public static payMethod GetPayMethod(int code)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // When several rows share a code, the lowest id wins; null when none match.
                return conn.QueryFirstOrDefault<payMethod>("SELECT id, storeid, code, name, seq, shortkey FROM paymethod WHERE code = @code ORDER BY id LIMIT 1", new { code });
            }
        }

        /// <summary>
        /// 全部支付方式
        /// </summary>
        public static List<payMethod> QueryPayMethods()
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                return conn.Query<payMethod>("SELECT id, storeid, code, name, seq, shortkey FROM paymethod ORDER BY code, id").ToList();
            }
        }

        /// <summary>
        /// 内置支付方式以外的支付方式，按 seq 排序
        /// </summary>
        public static List<payMethod> QueryOtherPayMethods()
        {
            // Built-in codes are the numeric values of all paymentmethod members.
            List<int> builtin = Enum.GetValues(typeof(paymentmethod)).Cast<paymentmethod>().Select(c => (int)c).ToList();
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Dapper expands the list parameter into one parameter per value for NOT IN, so
                // only rows whose code is outside the enum are returned.
                return conn.Query<payMethod>("SELECT id, storeid, code, name, seq, shortkey FROM paymethod WHERE code NOT IN @builtin ORDER BY seq, code, id", new { builtin }).ToList();
            }
        }

        /// <summary>
        /// 营业员列表：门店号或用户号等于 id
        /// </summary>
        public static void GetemployeeInfoList(int id, ObservableCollection<employeeInfo> list)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // The same id is matched against both storeid and userid, so rows matching either
                // are returned.
                Fill(list, conn.Query<employeeInfo>("SELECT id, internalid, userid, storeid, code, name, createtime, updatetime, status, bak, remark, deletestatus FROM employeeinfo WHERE storeid = @id OR userid = @id ORDER BY code, id", new { id }));
            }
        }
        #endregion

        #region 挂单
        /// <summary>
        /// 门店挂单列表
        /// </summary>
        public static void GetBillInfo(int storeid, ObservableCollection<Billinfo> list)
        {
            List<Billinfo> rows;
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                rows = conn.Query<Billinfo>("SELECT Id, Storeid, Branchid, Billno, Salemoney, membercode, CreateTime FROM billinfo WHERE Storeid = @storeid ORDER BY Id", new { storeid }).ToList();
            }
            // rowno is the 1-based position in Id order, used for display only.
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].rowno = i + 1;
            }
            Fill(list, rows);
        }

        /// <summary>
        /// 保存挂单单头
        /// </summary>
        public static void InsertBillInfo(Billinfo info)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // A CreateTime at MinValue is sent as null and replaced by the local time.
                conn.Execute("INSERT INTO billinfo (Storeid, Branchid, Billno, Salemoney, membercode, CreateTime) VALUES (@Storeid, @Branchid, @Billno, @Salemoney, @membercode, COALESCE(@CreateTime, " + NowDefault + "))",
                    new { info.Storeid, info.Branchid, info.Billno, info.Salemoney, info.membercode, CreateTime = ToDbTime(info.CreateTime) });
            }
        }

        /// <summary>
        /// 删除挂单单头
        /// </summary>
        public static void DeleteBillInfo(string billno)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Removes the header only; the lines in saleflows are removed separately through
                // DeleteSaleInfo.
                conn.Execute("DELETE FROM billinfo WHERE Billno = @billno", new { billno });
            }
        }

        /// <summary>
        /// 挂单商品明细
        /// </summary>
        public static void GetSaleInfo(string billno, ObservableCollection<SaleFlows> list)
        {
            List<SaleFlows> rows;
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                rows = conn.Query<SaleFlows>("SELECT * FROM saleflows WHERE BillNo = @billno ORDER BY RowNo, Id", new { billno }).ToList();
            }
            // rowno is set to the 1-based position, independent of the stored RowNo, so gaps in
            // RowNo do not show.
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].rowno = i + 1;
            }
            Fill(list, rows);
        }

        /// <summary>
        /// 保存挂单商品明细
        /// </summary>
        public static void InsertSaleInfo(IEnumerable<SaleFlows> list)
        {
            const string sql = "INSERT INTO saleflows (StoreId, BranchId, DataFlag, BillNo, RowNo, ItemId, ItemCode, ColorSizeNo, OriginalPrice, SalePrice, SaleQty, SaleMoney, DiscountType, DeductType, DeductValue, SalesmanId, SalesmanCode, SalesmanAmt, ItemName, ColorSizeName, IsDiscount, VipPrice, MinPrice, Specification, UnitName, CategoryId, BrandId, BakDiscountType, BakSalePrice, BakSaleMoney, BakDiscountType2, BakSalePrice2, BakSaleMoney2, CreateTime, PriceChange, Promo, ShortName)"
                + " VALUES (@StoreId, @BranchId, @DataFlag, @BillNo, @RowNo, @ItemId, @ItemCode, @ColorSizeNo, @OriginalPrice, @SalePrice, @SaleQty, @SaleMoney, @DiscountType, @DeductType, @DeductValue, @SalesmanId, @SalesmanCode, @SalesmanAmt, @ItemName, @ColorSizeName, @IsDiscount, @VipPrice, @MinPrice, @Specification, @UnitName, @CategoryId, @BrandId, @BakDiscountType, @BakSalePrice, @BakSaleMoney, @BakDiscountType2, @BakSalePrice2, @BakSaleMoney2, COALESCE(@CreateTime, " + NowDefault + "), @PriceChange, @Promo, @ShortName)";
            // A null list returns before any connection is opened.
            if (list == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (SaleFlows item in list)
                {
                    // An explicit object is built instead of passing item so CreateTime can be
                    // converted to text or null by ToDbTime.
                    conn.Execute(sql, new
                    {
                        item.StoreId, item.BranchId, item.DataFlag, item.BillNo, item.RowNo, item.ItemId, item.ItemCode, item.ColorSizeNo,
                        item.OriginalPrice, item.SalePrice, item.SaleQty, item.SaleMoney, item.DiscountType, item.DeductType, item.DeductValue,
                        item.SalesmanId, item.SalesmanCode, item.SalesmanAmt, item.ItemName, item.ColorSizeName, item.IsDiscount, item.VipPrice,
                        item.MinPrice, item.Specification, item.UnitName, item.CategoryId, item.BrandId, item.BakDiscountType, item.BakSalePrice,
                        item.BakSaleMoney, item.BakDiscountType2, item.BakSalePrice2, item.BakSaleMoney2, CreateTime = ToDbTime(item.CreateTime),
                        item.PriceChange, item.Promo, item.ShortName
                    }, tran);
                }
                // All lines of a bill commit together; an exception before this leaves none of
                // them stored.
                tran.Commit();
            }
        }

        /// <summary>
        /// 删除挂单商品明细
        /// </summary>
        public static void DeleteSaleInfo(string billno)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                conn.Execute("DELETE FROM saleflows WHERE BillNo = @billno", new { billno });
            }
        }

        /// <summary>
        /// 挂单号的最大数值，没有时为 0
        /// </summary>
        public static int GetMaxBillNo()
        {
            // Takes the highest numeric bill number across lines and headers. SQLite's CAST reads
            // the leading digits ("12ab" gives 12, text with no digits gives 0), and IFNULL turns
            // an empty table into 0. Example: saleflows max 17 and billinfo max 20 gives 20.
            const string sql = "SELECT MAX(n) FROM ("
                + "SELECT IFNULL(MAX(CAST(BillNo AS INTEGER)), 0) AS n FROM saleflows"
                + " UNION ALL SELECT IFNULL(MAX(CAST(Billno AS INTEGER)), 0) FROM billinfo)";
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                long max = conn.ExecuteScalar<long>(sql);
                // Capped at int.MaxValue - 1 so the result plus 1 still fits in an int.
                return max > int.MaxValue - 1 ? int.MaxValue - 1 : (int)max;
            }
        }
        #endregion

        #region 销售单
        /// <summary>
        /// 按同步标记取销售单（"0" 为未上传）
        /// </summary>
        public static List<SellInfo> GetPaymentInfo(string isUpdate)
        {
            // Non-numeric text returns an empty list without a query; "0" selects rows not yet
            // marked by MarkPaymentInfoUploaded.
            long? flag = ParseId(isUpdate);
            if (!flag.HasValue)
            {
                return new List<SellInfo>();
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Id order is insertion order.
                return conn.Query<SellInfo>("SELECT " + PaymentInfoColumns + " FROM PaymentInfo WHERE IsUpdate = @isUpdate ORDER BY Id", new { isUpdate = flag.Value }).ToList();
            }
        }

        /// <summary>
        /// 按单号取销售单（同号取最新一条），没有时返回空的 SellInfo；第一个参数调用方都传 null
        /// </summary>
        public static SellInfo GetPaymentInfo(string unused, tradequeryInfo query)
        {
            // A missing note returns an empty SellInfo rather than null, like the no-match case
            // below.
            if (query == null || string.IsNullOrEmpty(query.note))
            {
                return new SellInfo();
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Id DESC with LIMIT 1 picks the most recently inserted sale when a note repeats.
                SellInfo sell = conn.QueryFirstOrDefault<SellInfo>("SELECT " + PaymentInfoColumns + " FROM PaymentInfo WHERE note = @note ORDER BY Id DESC LIMIT 1", new { note = query.note });
                return sell ?? new SellInfo();
            }
        }

        /// <summary>
        /// 按收银员、单号、时间段查询销售单，按时间先后排序；clear 为 true 时先清空列表；第一个参数调用方都传 null
        /// </summary>
        public static void GetPaymentInfo(string unused, ObservableCollection<SellInfo> list, tradequeryInfo query, bool clear)
        {
            DynamicParameters param = new DynamicParameters();
            // withNote is true, so a note in the query narrows the result to that sale number.
            string sql = "SELECT " + PaymentInfoColumns + " FROM PaymentInfo" + BuildQueryWhere(query, param, string.Empty, true) + " ORDER BY CreateTime, Id";
            List<SellInfo> rows;
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                rows = conn.Query<SellInfo>(sql, param).ToList();
            }
            // With clear false, rows are appended and rowno continues from the current count: a
            // list holding 3 items that gains 2 rows numbers them 4 and 5.
            if (clear)
            {
                list.Clear();
            }
            foreach (SellInfo row in rows)
            {
                row.rowno = list.Count + 1;
                list.Add(row);
            }
        }

        /// <summary>
        /// 最大的销售单号，没有时为空串
        /// </summary>
        public static string GetMaxPaymentNote()
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Longest first, then descending text, so for digit-only notes the numeric maximum
                // wins: "100" beats "99" even though "99" is greater as text.
                string note = conn.QueryFirstOrDefault<string>("SELECT note FROM PaymentInfo WHERE note IS NOT NULL AND note <> '' ORDER BY LENGTH(note) DESC, note DESC LIMIT 1");
                return note ?? string.Empty;
            }
        }

        /// <summary>
        /// 保存销售单单头，并把新编号写回 sell.Id
        /// </summary>
        public static void InsertPaymentInfo(SellInfo sell)
        {
            const string sql = "INSERT INTO PaymentInfo (note, RelaNote, paymethod, total, original, received, change, duein, userid, storeid, parentstoreid, employee, cashier, membercode, bak, IsUpdate, CreateTime)"
                + " VALUES (@note, @RelaNote, @paymethod, @total, @original, @received, @change, @duein, @userid, @storeid, @parentstoreid, @employee, @cashier, @membercode, @bak, @IsUpdate, COALESCE(@CreateTime, " + NowDefault + "))";
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                conn.Execute(sql, new
                {
                    sell.note, sell.RelaNote, paymethod = (int)sell.paymethod, sell.total, sell.original, sell.received, sell.change, sell.duein,
                    sell.userid, sell.storeid, sell.parentstoreid, sell.employee, sell.cashier, sell.membercode, sell.bak, sell.IsUpdate,
                    CreateTime = ToDbTime(sell.CreateTime)
                });
                // last_insert_rowid is per connection, so it must run on this same connection
                // right after the INSERT; the long result is narrowed to int.
                sell.Id = (int)conn.ExecuteScalar<long>("SELECT last_insert_rowid()");
            }
        }

        /// <summary>
        /// 标记销售单已上传（保留本地记录供查询、对账、退货）
        /// </summary>
        public static void MarkPaymentInfoUploaded(string sellId)
        {
            // Non-numeric text updates nothing.
            long? id = ParseId(sellId);
            if (!id.HasValue)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Setting IsUpdate to 1 removes the sale from GetPaymentInfo("0") while keeping
                // the row.
                conn.Execute("UPDATE PaymentInfo SET IsUpdate = 1 WHERE Id = @id", new { id = id.Value });
            }
        }
        #endregion

        #region 销售明细
        /// <summary>
        /// 销售单的商品明细
        /// </summary>
        public static List<SellInfoRela> GetPaymentRelaInfo(string sellId)
        {
            // Non-numeric text returns an empty list without a query.
            long? id = ParseId(sellId);
            if (!id.HasValue)
            {
                return new List<SellInfoRela>();
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Ordered by rowno, with Id as the tie-breaker.
                return conn.Query<SellInfoRela>("SELECT " + PaymentRelaInfoColumns + " FROM PaymentRelaInfo WHERE PaymentId = @id ORDER BY rowno, Id", new { id = id.Value }).ToList();
            }
        }

        /// <summary>
        /// 销售单的商品明细，填入列表
        /// </summary>
        public static void GetPaymentRelaInfo(string sellId, ObservableCollection<SellInfoRela> list)
        {
            // Shares the query above; a non-numeric sellId leaves the list cleared.
            Fill(list, GetPaymentRelaInfo(sellId));
        }

        /// <summary>
        /// 保存商品明细，Rcount 按传入值保存，并写回各行新编号
        /// </summary>
        public static void InsertPaymentRelaInfo(ObservableCollection<SellInfoRela> list)
        {
            const string sql = "INSERT INTO PaymentRelaInfo (PaymentId, rowno, productid, shopcode, goodsname, count, Rcount, price, original, total, IsPromo, PromoId, CreateTime)"
                + " VALUES (@PaymentId, @rowno, @productid, @shopcode, @goodsname, @count, @Rcount, @price, @original, @total, @IsPromo, @PromoId, COALESCE(@CreateTime, " + NowDefault + "))";
            // A null list returns before any connection is opened.
            if (list == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                // New ids are collected and written back only after Commit, so a failed batch
                // leaves every item's Id unchanged.
                List<KeyValuePair<SellInfoRela, int>> ids = new List<KeyValuePair<SellInfoRela, int>>();
                foreach (SellInfoRela item in list)
                {
                    conn.Execute(sql, new
                    {
                        item.PaymentId, item.rowno, item.productid, item.shopcode, item.goodsname, item.count, item.Rcount,
                        item.price, item.original, item.total, item.IsPromo, item.PromoId, CreateTime = ToDbTime(item.CreateTime)
                    }, tran);
                    // Read on the same connection and transaction right after each insert, so each
                    // id belongs to the row just written.
                    ids.Add(new KeyValuePair<SellInfoRela, int>(item, (int)conn.ExecuteScalar<long>("SELECT last_insert_rowid()", null, tran)));
                }
                tran.Commit();
                foreach (KeyValuePair<SellInfoRela, int> pair in ids)
                {
                    pair.Key.Id = pair.Value;
                }
            }
        }

        /// <summary>
        /// 更新商品明细的可退数量
        /// </summary>
        public static void UpdatePaymentRelaInfoRcount(SellInfoRela item)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Matched by Id, so an item never saved (Id 0) updates no row.
                conn.Execute("UPDATE PaymentRelaInfo SET Rcount = @Rcount WHERE Id = @Id", new { item.Rcount, item.Id });
            }
        }
        #endregion

        #region 支付明细
        /// <summary>
        /// 销售单的支付明细
        /// </summary>
        public static List<PaymentDetail> GetPaymentDetailInfo(string sellId)
        {
            long? id = ParseId(sellId);
            if (!id.HasValue)
            {
                return new List<PaymentDetail>();
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Non-numeric text returns an empty list before this query runs.
                return conn.Query<PaymentDetail>("SELECT " + PaymentDetailColumns + " FROM PaymentDetail d WHERE d.PaymentId = @id ORDER BY d.rowno, d.Id", new { id = id.Value }).ToList();
            }
        }

        /// <summary>
        /// 销售单的支付明细，填入列表
        /// </summary>
        public static void GetPaymentDetailInfo(string sellId, ObservableCollection<PaymentDetail> list)
        {
            // A non-numeric sellId leaves the list cleared.
            Fill(list, GetPaymentDetailInfo(sellId));
        }

        /// <summary>
        /// 按收银员、时间段查询支付明细（对账用）；第一个参数调用方都传 null
        /// </summary>
        public static void GetPaymentDetailInfo(string unused, ObservableCollection<PaymentDetail> list, tradequeryInfo query)
        {
            DynamicParameters param = new DynamicParameters();
            // The join applies the cashier, store, note and time filters to the parent sale;
            // results come in sale time order, then by line order within each sale.
            string sql = "SELECT " + PaymentDetailColumns + " FROM PaymentDetail d JOIN PaymentInfo p ON p.Id = d.PaymentId"
                + BuildQueryWhere(query, param, "p.", true) + " ORDER BY p.CreateTime, p.Id, d.rowno, d.Id";
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                Fill(list, conn.Query<PaymentDetail>(sql, param).ToList());
            }
        }

        /// <summary>
        /// 按单号取支付明细（同号取最新一单）；clear 为 true 时先清空列表
        /// </summary>
        public static void GetPaymentDetailInfo(ObservableCollection<PaymentDetail> list, string note, bool clear)
        {
            // An empty note skips the query, but a requested clear still happens.
            List<PaymentDetail> rows = new List<PaymentDetail>();
            if (!string.IsNullOrEmpty(note))
            {
                using (SQLiteConnection conn = DbUtils.getConnection())
                {
                    // The subquery picks the latest sale carrying the note, matching the
                    // single-sale GetPaymentInfo lookup.
                    rows = conn.Query<PaymentDetail>("SELECT " + PaymentDetailColumns + " FROM PaymentDetail d"
                        + " WHERE d.PaymentId = (SELECT Id FROM PaymentInfo WHERE note = @note ORDER BY Id DESC LIMIT 1) ORDER BY d.rowno, d.Id", new { note }).ToList();
                }
            }
            if (clear)
            {
                list.Clear();
            }
            foreach (PaymentDetail row in rows)
            {
                list.Add(row);
            }
        }

        /// <summary>
        /// 保存多条支付明细
        /// </summary>
        public static void InsertPaymentDetailInfo(List<PaymentDetail> list)
        {
            // A null list returns before any connection is opened.
            if (list == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                // Same write-back-after-commit pattern as InsertPaymentRelaInfo.
                List<KeyValuePair<PaymentDetail, int>> ids = new List<KeyValuePair<PaymentDetail, int>>();
                foreach (PaymentDetail item in list)
                {
                    ids.Add(new KeyValuePair<PaymentDetail, int>(item, InsertPaymentDetail(conn, tran, item)));
                }
                tran.Commit();
                foreach (KeyValuePair<PaymentDetail, int> pair in ids)
                {
                    pair.Key.Id = pair.Value;
                }
            }
        }

        /// <summary>
        /// 保存一条支付明细
        /// </summary>
        public static void InsertPaymentDetailInfo(PaymentDetail detail)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // Runs without a transaction; Id is set as soon as the insert returns.
                detail.Id = InsertPaymentDetail(conn, null, detail);
            }
        }

        /// <summary>
        /// Shared by both InsertPaymentDetailInfo overloads; tran is null for single inserts.
        /// paymethod is stored as its integer value.
        /// </summary>
        private static int InsertPaymentDetail(SQLiteConnection conn, SQLiteTransaction tran, PaymentDetail item)
        {
            const string sql = "INSERT INTO PaymentDetail (PaymentId, rowno, paymethod, total, rate, bak, CreateTime, wx_trade, wx_refund, wx_client_sn)"
                + " VALUES (@PaymentId, @rowno, @paymethod, @total, @rate, @bak, COALESCE(@CreateTime, " + NowDefault + "), @wx_trade, @wx_refund, @wx_client_sn)";
            conn.Execute(sql, new
            {
                item.PaymentId, item.rowno, paymethod = (int)item.paymethod, item.total, item.rate, item.bak,
                CreateTime = ToDbTime(item.CreateTime), item.wx_trade, item.wx_refund, item.wx_client_sn
            }, tran);
            // Must use the same connection as the insert so last_insert_rowid returns this row's
            // id.
            return (int)conn.ExecuteScalar<long>("SELECT last_insert_rowid()", null, tran);
        }

        /// <summary>
        /// 写回支付明细的退款交易号
        /// </summary>
        public static void UpdatePaymentDetailWxRefund(ObservableCollection<PaymentDetail> list)
        {
            if (list == null)
            {
                return;
            }
            using (SQLiteConnection conn = DbUtils.getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (PaymentDetail item in list)
                {
                    // Rows with Id 0 were never saved and are skipped.
                    if (item.Id != 0)
                    {
                        conn.Execute("UPDATE PaymentDetail SET wx_refund = @wx_refund WHERE Id = @Id", new { item.wx_refund, item.Id }, tran);
                    }
                }
                // All refund numbers commit together or none do.
                tran.Commit();
            }
        }
        #endregion

        #region 取款
        /// <summary>
        /// 保存取款记录
        /// </summary>
        public static void InsertWithDraw(withdrawinfo info)
        {
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                // A MinValue CreateTime is replaced by the local time.
                conn.Execute("INSERT INTO withdrawinfo (userid, storeid, amount, CreateTime) VALUES (@userid, @storeid, @amount, COALESCE(@CreateTime, " + NowDefault + "))",
                    new { info.userid, info.storeid, info.amount, CreateTime = ToDbTime(info.CreateTime) });
            }
        }

        /// <summary>
        /// 按收银员、时间段查询取款记录
        /// </summary>
        public static void GetWithDraw(ObservableCollection<withdrawinfo> list, tradequeryInfo query)
        {
            DynamicParameters param = new DynamicParameters();
            // withNote is false because withdrawinfo has no note column.
            string sql = "SELECT Id, userid, storeid, amount, CreateTime FROM withdrawinfo" + BuildQueryWhere(query, param, string.Empty, false) + " ORDER BY CreateTime, Id";
            using (SQLiteConnection conn = DbUtils.getConnection())
            {
                Fill(list, conn.Query<withdrawinfo>(sql, param).ToList());
            }
        }
        #endregion
    }
}
