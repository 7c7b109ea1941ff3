/*
 * Loads ConnectionConfig by XML-deserializing a file named ConnectionConfig.Config from a folder,
 * which is "config" in the parameterless overloads. GetSettingsDirectory opens that folder
 * relative to the process's current directory and rereads the file on every call. GetSettings maps
 * the folder through the current HttpContext and keeps the result in the ASP.NET cache under
 * "ConnectionConfig" plus the folder name, with a file dependency so that editing the file drops
 * the entry. UpdateCache fills that same cache key ahead of time and searches parent folders when
 * the file is not at the mapped path.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace CommonFunc
{
    /// <summary>
    /// DatabaseConfig 的摘要说明
    /// </summary>
    public class DatabaseConfig
    {
        public DatabaseConfig()
        {
        }

        public static ConnectionConfig GetSettings()
        {
            return GetSettings("config");
        }


        public static ConnectionConfig GetSettingsDirectory()
        {
            return GetSettingsDirectory("config");
        }
        public static ConnectionConfig GetSettingsDirectory(string subName)
        {


            ConnectionConfig config = new ConnectionConfig();
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(ConnectionConfig));
                // The path is relative, so it resolves against the current working directory, not
                // the web application root.
                using (FileStream configStream = new FileStream(subName + "\\ConnectionConfig.Config", FileMode.Open, FileAccess.Read, FileShare.Read))
                    config = (ConnectionConfig)ser.Deserialize(configStream);

            }
            catch (Exception)
            {
                // The retry runs the same read once more.
                XmlSerializer ser = new XmlSerializer(typeof(ConnectionConfig));
                // If this second attempt also fails, its exception reaches the caller.
                using (FileStream configStream = new FileStream(subName + "\\ConnectionConfig.Config", FileMode.Open, FileAccess.Read, FileShare.Read))
                    config = (ConnectionConfig)ser.Deserialize(configStream);
            }


            return config;
        }
        /// <summary>
        /// 手动改相对路径 获得ConnectionConfig.Config
        /// 仅限com的管理端使用
        /// </summary>
        /// <returns></returns>
        public static ConnectionConfig GetSettings(string relativePath)
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            // Each relativePath has its own cache entry.
            ConnectionConfig config = (ConnectionConfig)context.Cache["ConnectionConfig" + relativePath];

            // A miss, including one after the file dependency has evicted the entry, reloads from
            // disk.
            if (config == null)
            {
                XmlSerializer ser = new XmlSerializer(typeof(ConnectionConfig));
                try
                {
                    string xmlPath = context.Server.MapPath(relativePath + "/ConnectionConfig.Config");
                    using (FileStream configStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        config = (ConnectionConfig)ser.Deserialize(configStream);

                    context.Cache.Insert("ConnectionConfig" + relativePath, config, new System.Web.Caching.CacheDependency(xmlPath));
                }
                catch (FileNotFoundException)
                {
                    // The empty fallback is not cached, so each later call tries the file again;
                    // other exceptions, such as malformed XML, are not caught here.
                    config = new ConnectionConfig();
                }
            }

            return config;
        }

        public static void UpdateCache()
        {
            UpdateCache("config");
        }
        public static void UpdateCache(string subName)
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            XmlSerializer ser = new XmlSerializer(typeof(ConnectionConfig));
            // The key is built before the loop rewrites subName, so it matches the key that
            // GetSettings(subName) reads.
            string cacheKey = "ConnectionConfig" + subName;
            // Any exception in this block, including a file that is still not found after the
            // search, is swallowed and leaves the cache unchanged.
            try
            {


                string xmlPath = context.Server.MapPath(subName);
                if (xmlPath.Substring(xmlPath.Length - 1, 1) != "\\")
                    xmlPath += "\\";
                xmlPath += "ConnectionConfig.Config";
                int deep = 0;
                // deep runs from 0 to 10, so up to eleven parent levels are tried; "config"
                // becomes "../config", then "../../config", and so on.
                while (!File.Exists(xmlPath) && deep <= 10)
                {
                    subName = "../" + subName;
                    xmlPath = context.Server.MapPath(subName);
                    if (xmlPath.Substring(xmlPath.Length - 1, 1) != "\\")
                        xmlPath += "\\";
                    xmlPath += "ConnectionConfig.Config";
                    deep++;
                }
                ConnectionConfig config;
                using (FileStream configStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    config = (ConnectionConfig)ser.Deserialize(configStream);

                context.Cache.Insert(cacheKey, config, new System.Web.Caching.CacheDependency(xmlPath));
            }
            catch (Exception)
            {

            }
        }
    }
}
