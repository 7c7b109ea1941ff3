/*
 * Runs DatabaseConfig inside a real ASP.NET application domain rooted at the test output folder,
 * as a page in a subfolder would, and checks that the settings read for different relative paths
 * stay apart. The test creates the folders and copies the assemblies into bin so that the new
 * domain can load them. It then calls Page.Run across the domain boundary, which is why Page
 * derives from MarshalByRefObject.
 */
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
            // The request's file path, /sub/page, places the page one folder below the root, so
            // the relative paths below start with "..".
            HttpContext.Current = new HttpContext(new SubfolderRequest());
            DatabaseConfig.UpdateCache();
            // GetSettingsDirectory("nowhere") throws, but this call has to return normally, or Run
            // gives no results.
            DatabaseConfig.UpdateCache("nowhere");
            string sample = DatabaseConfig.GetSettings().MySqlConnectionString;
            string missing = DatabaseConfig.GetSettings("../missing").MySqlConnectionString;
            string other = DatabaseConfig.GetSettings("../other").MySqlConnectionString;
            string connection = SqlDataObject.GetSqlConnection("../config").ConnectionString;
            return new[] { sample, missing, other, connection };
        }
    }

    /// <summary>
    /// A request for a page in a subfolder, which has no config folder of its own.
    /// </summary>
    public class SubfolderRequest : SimpleWorkerRequest
    {
        public SubfolderRequest() : base("page", "", new StringWriter()) { }

        public override string GetFilePath() { return "/sub/page"; }
    }

    public class WebRequestTests
    {
        [Fact]
        public void UpdateCacheFillsTheCacheAndGetSettingsKeepsEachPathApart()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            foreach (string dll in new[] { "CommonFunc.dll", "CommonFunc.Tests.dll" })
                File.Copy(Path.Combine(root, dll), Path.Combine(root, "bin", dll), true);
            // The missing folder exists but holds no ConnectionConfig.Config, while other holds a
            // file with only the MySQL value, stored as plain text.
            Directory.CreateDirectory(Path.Combine(root, "missing"));
            Directory.CreateDirectory(Path.Combine(root, "other"));
            File.WriteAllText(Path.Combine(root, "other", "ConnectionConfig.Config"),
                "<ConnectionConfig><MySqlConnectionString>other</MySqlConnectionString></ConnectionConfig>");

            Page page = (Page)ApplicationHost.CreateApplicationHost(typeof(Page), "/", root);

            // The expected results are the stored value for the default path, null for the folder
            // without a file, the raw text "other", and the decrypted SQL string reached through
            // ../config.
            Assert.Equal(new[] { LocalConfigTests.MySqlStored, null, "other", LocalConfigTests.SqlPlain }, page.Run());
        }
    }
}
