/*
 * Runs parameterized SQL against SQL Server with a connection string built from four values in
 * /xml/dbconfig.config. The string is cached in a static field for the life of the process.
 * ExecuteScalar and ExecuteNonQuery open a connection, run one command and close it when their
 * using block ends. ExecuteReader hands its open connection to the returned reader instead, so the
 * caller must close or dispose the reader.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Ralnelia.CMS
{
    /// <summary>
    /// 数据库访问，连接信息取自 /xml/dbconfig.config
    /// </summary>
    public class Ralnelia_SqlHelper
    {
        //连接字符串（首次使用时读取配置，之后不再读文件）
        private static string _ConnectionString;

        private static string ConnectionString()
        {
            // Once built, the string is kept, so later edits to the config file are not seen by
            // this process.
            if (_ConnectionString == null)
            {
                SqlConnectionStringBuilder mBuilder = new SqlConnectionStringBuilder();
                mBuilder.DataSource = Ralnelia_Function.XMLRead("/xml/dbconfig.config", "BaseConfig.DbServer");
                mBuilder.InitialCatalog = Ralnelia_Function.XMLRead("/xml/dbconfig.config", "BaseConfig.DbName");
                mBuilder.UserID = Ralnelia_Function.XMLRead("/xml/dbconfig.config", "BaseConfig.DbUser");
                mBuilder.Password = Ralnelia_Function.XMLRead("/xml/dbconfig.config", "BaseConfig.DbPass");
                _ConnectionString = mBuilder.ConnectionString;
            }
            return _ConnectionString;
        }

        /// <summary>
        /// 返回数据读取器，读取器关闭时连接随之关闭
        /// </summary>
        public static SqlDataReader ExecuteReader(string mSql, params SqlParameter[] mParams)
        {
            // There is no using block here because the connection must stay open for the reader to
            // use.
            SqlConnection mConn = new SqlConnection(ConnectionString());
            try
            {
                mConn.Open();
                SqlCommand mCmd = new SqlCommand(mSql, mConn);
                mCmd.Parameters.AddRange(mParams);
                return mCmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If opening or executing fails, the connection is closed before the original
                // exception is rethrown.
                mConn.Close();
                throw;
            }
        }

        /// <summary>
        /// 返回第一行第一列，无记录时为null
        /// </summary>
        public static object ExecuteScalar(string mSql, params SqlParameter[] mParams)
        {
            using (SqlConnection mConn = new SqlConnection(ConnectionString()))
            {
                mConn.Open();
                SqlCommand mCmd = new SqlCommand(mSql, mConn);
                mCmd.Parameters.AddRange(mParams);
                // Gives null when there is no row, and DBNull.Value when the first column is SQL
                // NULL.
                return mCmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// 执行语句，返回受影响的行数
        /// </summary>
        public static int ExecuteNonQuery(string mSql, params SqlParameter[] mParams)
        {
            using (SqlConnection mConn = new SqlConnection(ConnectionString()))
            {
                mConn.Open();
                SqlCommand mCmd = new SqlCommand(mSql, mConn);
                mCmd.Parameters.AddRange(mParams);
                return mCmd.ExecuteNonQuery();
            }
        }
    }
}
