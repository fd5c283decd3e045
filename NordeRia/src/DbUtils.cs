/*
 * Opens SQLite connections to Data/bycloud.db under the working directory, runs a schema script
 * from the application's base directory, and loads query results into DataTables. Run InitDataBase
 * once before other database work, because it creates the folder that getConnection's database
 * file lives in.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;

namespace NordeRia
{
    public class DbUtils
    {
        /// <summary>
        /// Returns an already opened connection; the caller owns it and must close or dispose it.
        /// </summary>
        public static SQLiteConnection getConnection()
        {
            SQLiteConnectionStringBuilder connstr = new SQLiteConnectionStringBuilder();
            // Resolved against the current working directory. FailIfMissing=false creates the
            // file, but the Data folder must already exist (InitDataBase creates it). Default
            // Timeout lets a writer wait up to 30 s for another thread's lock.
            string db = "Data Source=" + Path.Combine(Environment.CurrentDirectory, "Data", "bycloud.db") + ";Pooling=true;FailIfMissing=false;Default Timeout=30";
            var conn = new SQLiteConnection(db);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// 建立 Data 目录并执行 Data/schema.sql，只建缺少的表和索引
        /// </summary>
        public static void InitDataBase()
        {
            Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "Data"));
            string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "schema.sql"));
            using (SQLiteConnection conn = getConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                // Statements are split at every semicolon, so the script must not contain one
                // inside a string literal or a trigger body.
                foreach (string part in script.Split(';'))
                {
                    StringBuilder statement = new StringBuilder();
                    foreach (string line in part.Split('\n'))
                    {
                        // Only whole comment lines are dropped; a "--" after code on the same line
                        // is left for SQLite to ignore.
                        if (!line.TrimStart().StartsWith("--"))
                        {
                            statement.AppendLine(line);
                        }
                    }
                    string sql = statement.ToString().Trim();
                    // Skips fragments that held only whitespace or comments, such as the text
                    // after the final semicolon.
                    if (sql.Length == 0)
                    {
                        continue;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, conn, tran))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                // The statements commit together: if any one throws, the transaction is disposed
                // without commit and none of them take effect.
                tran.Commit();
            }
        }

        //根据SQL和数据库连接获得一个DataTable
        public static DataTable GetDataTable(string sql, SQLiteConnection cnn)
        {
            DataTable dt = new DataTable();
            try
            {
                using (SQLiteCommand mycommend = new SQLiteCommand(cnn))
                {
                    mycommend.CommandText = sql;
                    using (SQLiteDataReader dr = mycommend.ExecuteReader())
                    {
                        // Load reads every row and builds the columns from the reader's schema.
                        dt.Load(dr);
                    }
                }
            }
            finally
            {
                // Closes the caller's connection as well, so each query needs a fresh connection
                // from getConnection.
                cnn.Close();
            }
            return dt;
        }

        public SQLiteConnection CreateConnection()
        {
            return null;
        }
    }
}
