using System;
using System.Data;
using System.Data.SQLite;

namespace NordeRia
{
    public class DbUtils
    {
        public static SQLiteConnection getConnection()
        {
            SQLiteConnectionStringBuilder connstr = new SQLiteConnectionStringBuilder();
            // Resolved against the current working directory. FailIfMissing=false creates the
            // file, but the Data folder must already exist.
            string db = "Data Source=" + Environment.CurrentDirectory + "\\Data\\bycloud.db" + ";Pooling=true;FailIfMissing=false";
            var conn = new SQLiteConnection(db);
            conn.Open();
            return conn;
        }

        //根据SQL和数据库连接获得一个DataTable
        public static DataTable GetDataTable(string sql, SQLiteConnection cnn)
        {
            DataTable dt = new DataTable();
            try
            {
                SQLiteCommand mycommend = new SQLiteCommand(cnn);
                mycommend.CommandText = sql;
                SQLiteDataReader dr = mycommend.ExecuteReader();
                dt.Load(dr);
                dr.Close();
                // Closes the caller's connection as well, so each query needs a fresh connection
                // from getConnection.
                cnn.Close();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return dt;
        }

        public SQLiteConnection CreateConnection()
        {
            return null;
        }
    }
}
