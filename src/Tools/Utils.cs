using System.Configuration;

namespace CommonFunc.Tools
{
    public class Utils
    {
        /// <summary>
        /// The key's value from the program's appSettings, or null.
        /// </summary>
        public static string GetAppSetting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Bound to the cloud database; built on each read, so loading this class reads no config file.
        /// </summary>
        public static DBHelper cloudDBHelper
        {
            get { return new DBHelper(SqlDataObject.GetCloudSqlConnectionString); }
        }
    }
}
