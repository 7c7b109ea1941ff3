/*
 * Produces SQL Server connections and connection strings from the encrypted fields of
 * ConnectionConfig, decrypting each one with DESProvider.DecryptString before use. Every member
 * except GetSqlConnection(path) loads settings through DatabaseConfig.GetSettingsDirectory, so
 * each call rereads and deserializes the config file. The remote MES client string is first looked
 * up per site in the cloud database and falls back to the config file only when no value is found.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Xml.Serialization;
using CommonFunc.Tools;

namespace CommonFunc
{
    public class SqlDataObject
    {
        /// <summary>
        /// 【子目录】取得连接
        /// </summary>
        /// <param name="path">子目录</param>
        /// <returns></returns>
        public static SqlConnection GetSqlConnection(string path)
        {
            // Goes through the request-scoped, cached loader, so it needs an HttpContext.
            ConnectionConfig config = DatabaseConfig.GetSettings(path);
            // The connection is returned unopened; the caller opens and disposes it.
            return new SqlConnection(DESProvider.DecryptString(config.SqlConnectionString));
        }

        /// <summary>
        /// 取得连接
        /// </summary>
        /// <returns></returns>
        public static SqlConnection GetSqlConnection()
        {
            ConnectionConfig config = DatabaseConfig.GetSettingsDirectory();
            return new SqlConnection(DESProvider.DecryptString(config.SqlConnectionString));
        }

        /// <summary>
        /// SQLServer连接字符串
        /// </summary>
        public static string GetSqlConnectionString
        {
            get
            {
                ConnectionConfig config = DatabaseConfig.GetSettingsDirectory();
                return DESProvider.DecryptString(config.SqlConnectionString);
            }
        }

        /// <summary>
        /// MySQLServer连接字符串
        /// </summary>
        public static string GetMySqlConnectionString
        {
            get
            {
                ConnectionConfig config = DatabaseConfig.GetSettingsDirectory();
                return DESProvider.DecryptString(config.MySqlConnectionString);
            }
        }

        /// <summary>
        /// 后台MES连接字符串
        /// </summary>
        public static string GetMESSqlConnectionString
        {
            get
            {
                ConnectionConfig config = DatabaseConfig.GetSettingsDirectory();
                return DESProvider.DecryptString(config.MESConnectionString);
            }
        }
        /// <summary>
        /// 后台Cloud连接字符串
        /// </summary> 
        public static string GetCloudSqlConnectionString
        {
            get
            {
                ConnectionConfig config = DatabaseConfig.GetSettingsDirectory();
                return DESProvider.DecryptString(config.CloudConnectionString);
            }
        }

        /// <summary>
        /// 远程配置终端MES数据库
        /// </summary>
        public static string GetMESNetClientSqlConnectionString
        {
            get
            {
                /*同步数据库链接信息*/
                string Sql = @"SELECT db_url FROM[dbo].[sys_datasource] where dept_id = @deptId";
                // A missing SiteCode setting is sent as DBNull.Value, because SqlParameter needs
                // DBNull rather than null to pass a SQL NULL.
                SqlParameter deptIdParameter = new SqlParameter("@deptId", (object)Utils.GetAppSetting("SiteCode") ?? DBNull.Value);
                // Only the first result table of the query run through Utils.cloudDBHelper is
                // read.
                DataTable dt = Utils.cloudDBHelper.getDataSet(Sql, deptIdParameter).Tables[0];

                // Appending "" turns a DBNull db_url into an empty string, so a NULL column falls
                // back to the config value just as an empty result does; with several rows, only
                // the first is used.
                if (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0][0] + ""))
                {
                    // The database value is returned as stored, without the decryption applied to
                    // the config-file fallback.
                    return dt.Rows[0][0] + "";
                }
                else
                {
                    ConnectionConfig config = DatabaseConfig.GetSettingsDirectory();
                    return DESProvider.DecryptString(config.MESNetClientConnectionString);
                }
            }
        }

        /// <summary>
        /// 本地配置终端MES数据库
        /// </summary>
        public static string GetMESClientSqlConnectionString
        {
            get
            {
                ConnectionConfig config = DatabaseConfig.GetSettingsDirectory();
                // Unlike the remote property above, this one reads only the local config field and
                // never queries the cloud database.
                return DESProvider.DecryptString(config.MESClientConnectionString);
            }
        }

    }
}
