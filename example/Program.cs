using System;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.Hosting;
using CommonFunc;

namespace Example
{
    /// <summary>
    /// Uses CommonFunc as a program does, then as a page of an ASP.NET site does.
    /// Runs in its output folder, which holds config/ConnectionConfig.Config.
    /// </summary>
    public class Program : MarshalByRefObject
    {
        public static void Main()
        {
            DataCache.SetCache("site", "S01");
            Console.WriteLine(DataCache.GetCache("site"));
            Console.WriteLine(SqlDataObject.GetSqlConnectionString);
            Console.WriteLine(SqlDataObject.GetMySqlConnectionString);
            Console.WriteLine(SqlDataObject.GetMESSqlConnectionString);
            Console.WriteLine(SqlDataObject.GetCloudSqlConnectionString);
            Console.WriteLine(SqlDataObject.GetMESClientSqlConnectionString);
            using (SqlConnection connection = SqlDataObject.GetSqlConnection())
            {
                connection.Open();
                Console.WriteLine(connection.State);
            }
            Console.WriteLine(SqlDataObject.GetMESNetClientSqlConnectionString);

            // The ASP.NET host's part: an application on this folder, with the assemblies in bin/.
            Directory.CreateDirectory("bin");
            foreach (string file in new[] { "CommonFunc.dll", "Example.exe" })
                File.Copy(file, Path.Combine("bin", file), true);
            ((Program)ApplicationHost.CreateApplicationHost(typeof(Program), "/", Directory.GetCurrentDirectory())).Request();
        }

        public void Request()
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("page", "", Console.Out));
            Console.WriteLine(DatabaseConfig.GetSettings().SqlConnectionString);
            DatabaseConfig.UpdateCache();
            Console.WriteLine(SqlDataObject.GetSqlConnection("config").ConnectionString);
        }
    }
}
