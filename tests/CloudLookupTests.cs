/*
 * Starts the stub server on port 14330, seeded from sys_datasource.sql. It expects the net-client
 * connection string to come from the cloud table's row for department S01 while that row exists,
 * and from the local config once the test deletes the row through the cloud helper.
 */
using System.Data.SqlClient;
using CommonFunc.Tools;
using Xunit;

// The tests share the test domain's configuration, which System.Web swaps when HttpRuntime starts.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonFunc.Tests
{
    public class CloudLookupTests
    {
        [Fact]
        public void NetClientConnectionStringComesFromTheSiteRowElseFromTheLocalConfig()
        {
            SqlServerStub.Program.Start(14330, "sys_datasource.sql");
            using (SqlConnection connection = SqlDataObject.GetSqlConnection())
                connection.Open();

            Assert.Equal("Data Source=mes-s01;Initial Catalog=MES_S01",
                SqlDataObject.GetMESNetClientSqlConnectionString);

            Utils.cloudDBHelper.getDataSet("DELETE FROM [dbo].[sys_datasource] WHERE dept_id = @deptId",
                new SqlParameter("@deptId", "S01"));
            Assert.Equal(LocalConfigTests.NetClientPlain, SqlDataObject.GetMESNetClientSqlConnectionString);
        }
    }
}
