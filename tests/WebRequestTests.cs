using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace CommonFunc.Tests
{
    /// <summary>
    /// Runs in an ASP.NET application domain, as a page does.
    /// </summary>
    public class Page : MarshalByRefObject
    {
        public string[] Run()
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("page", "", new StringWriter()));
            string missing = DatabaseConfig.GetSettings("missing").MySqlConnectionString;
            string sample = DatabaseConfig.GetSettings().MySqlConnectionString;
            string connection = SqlDataObject.GetSqlConnection("config").ConnectionString;
            DatabaseConfig.UpdateCache("other");
            string other = DatabaseConfig.GetSettings().MySqlConnectionString;
            DatabaseConfig.UpdateCache("nowhere");
            return new[] { missing, sample, connection, other, DatabaseConfig.GetSettings().MySqlConnectionString };
        }
    }

    public class WebRequestTests
    {
        [Fact]
        public void GetSettingsCachesTheConfigAndUpdateCacheReplacesIt()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            foreach (string dll in new[] { "CommonFunc.dll", "CommonFunc.Tests.dll" })
                File.Copy(Path.Combine(root, dll), Path.Combine(root, "bin", dll), true);
            Directory.CreateDirectory(Path.Combine(root, "missing"));
            Directory.CreateDirectory(Path.Combine(root, "other"));
            File.WriteAllText(Path.Combine(root, "other", "ConnectionConfig.Config"),
                "<ConnectionConfig><MySqlConnectionString>other</MySqlConnectionString></ConnectionConfig>");

            Page page = (Page)ApplicationHost.CreateApplicationHost(typeof(Page), "/", root);

            Assert.Equal(new[] { null, LocalConfigTests.MySqlStored, LocalConfigTests.SqlPlain, "other", "other" }, page.Run());
        }
    }
}
