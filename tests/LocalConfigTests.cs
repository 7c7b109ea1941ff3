/*
 * Checks the parts of CommonFunc that need only the config folder under the test's working folder:
 * the in-memory cache, reading ConnectionConfig.Config, and decrypting each connection string. The
 * constants are shared with the other test classes.
 */
using System.IO;
using Xunit;

namespace CommonFunc.Tests
{
    public class LocalConfigTests
    {
        public const string SqlPlain = "Data Source=127.0.0.1,14330;Initial Catalog=MES;User ID=mes;Password=mes";
        public const string NetClientPlain = "Data Source=mes-net;Initial Catalog=MESNet";
        /// <summary>
        /// This is the MySQL value as stored in the file, not decrypted, because
        /// GetSettingsDirectory hands back the raw values.
        /// </summary>
        public const string MySqlStored = "k1RdEEC3A6qImw8eQVvxpwe7frhHevtB9FLKEz51pgCxHrUpTSP5fG6YBcPJENAC";

        [Fact]
        public void CacheGivesBackWhatWasSetAndNullForAnUnknownKey()
        {
            DataCache.SetCache("site", "S01");
            Assert.Equal("S01", DataCache.GetCache("site"));
            Assert.Null(DataCache.GetCache("unknown"));
        }

        [Fact]
        public void GetSettingsDirectoryReadsTheWorkingFolderAndThrowsForAMissingOne()
        {
            Assert.Equal(MySqlStored, DatabaseConfig.GetSettingsDirectory().MySqlConnectionString);
            // A folder that doesn't exist throws rather than giving empty settings.
            Assert.Throws<DirectoryNotFoundException>(() => DatabaseConfig.GetSettingsDirectory("nowhere"));
        }

        [Fact]
        public void ConnectionStringsAreDecrypted()
        {
            Assert.Equal(SqlPlain, SqlDataObject.GetSqlConnectionString);
            // GetSqlConnection builds its connection from the same decrypted string.
            Assert.Equal(SqlPlain, SqlDataObject.GetSqlConnection().ConnectionString);
            Assert.Equal("Server=localhost;Database=mes;Uid=mes;Pwd=mes", SqlDataObject.GetMySqlConnectionString);
            Assert.Equal("Data Source=mes-db;Initial Catalog=MES", SqlDataObject.GetMESSqlConnectionString);
            Assert.Equal("Data Source=127.0.0.1,14330;Initial Catalog=Cloud;User ID=cloud;Password=cloud", SqlDataObject.GetCloudSqlConnectionString);
            Assert.Equal("Data Source=mes-client;Initial Catalog=MESClient", SqlDataObject.GetMESClientSqlConnectionString);
        }
    }
}
